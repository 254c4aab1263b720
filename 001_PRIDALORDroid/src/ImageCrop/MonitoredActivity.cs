/*
 * An internal empty class with a do-nothing constructor; it is not an Android activity.
 */
namespace PRIDALOR.Droid.ImageCrop
{
    internal class MonitoredActivity
    {
        public MonitoredActivity() { }
    }
}
