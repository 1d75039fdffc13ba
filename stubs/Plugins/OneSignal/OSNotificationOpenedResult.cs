// Stand-in for OneSignal's OSNotificationOpenedResult: the result a push notification handler gets
// when the player opens a notification. No notification is ever opened here.
public class OSNotificationOpenedResult
{
}
