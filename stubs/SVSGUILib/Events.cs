// Stand-in for the enums of the outside SVSGUILib library that the live pane sends in its user
// events: the event kind and the camera action, both passed on as ints.
namespace SVSGUILib
{
    public enum Events
    {
        CAMERACONFIG
    }

    public enum Camera
    {
        STARTLIVE,
        STOPLIVE,
        EXPOSURETIME,
        GAIN,
        APPLY,
        INTILLNORMAL,
        INTILLOFF,
        INTILLPWR,
        EXTILLOFF,
        EXTILLON,
        TRIGGERINDEX,
        TRIGGERDELAY,
        RESOLUTIONINDEX,
        AUTOEXPOSURE,
        AUTOEXPOSUREONCE,
        SOFTWARETRIGGER
    }
}
