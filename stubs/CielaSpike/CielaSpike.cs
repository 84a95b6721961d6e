// Stand-in for the Thread Ninja plugin's CielaSpike namespace: MultiplayerMediator and NotificationsMediator import it and call nothing from it.
namespace CielaSpike { }
