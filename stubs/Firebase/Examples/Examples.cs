// Stand-in for the Firebase samples' Firebase.Examples namespace: AnalyticsManagerView imports it and uses nothing from it.
namespace Firebase.Examples { }
