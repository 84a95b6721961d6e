// Stand-in for the progress-bar plugin's ProgressBar namespace: SettingsMediator imports it and uses nothing from it.
namespace ProgressBar { }
