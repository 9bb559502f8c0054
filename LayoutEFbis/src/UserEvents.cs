namespace LayoutEFbis
{
    /// <summary>
    /// Kinds of UserEventArgs (_type) that the main window's own dialogs and panels raise.
    /// </summary>
    public enum UserEvents
    {
        // ConnectWindow: _action is one of complementary_user_events.
        SENSOR_TO_CONNECT = 0,
        // ConsolePanel: _value is the text to send to the sensor.
        SEND_MESSAGE = 1,
    }

    /// <summary>
    /// ConnectWindow's choices (_action), as Form1.connectionWindow_UserEvent switches on them.
    /// </summary>
    public enum complementary_user_events
    {
        // Search the sensors on the network.
        CAM_SEEK = 0,
        // Connect to the address in _value.
        CAM_CONNECT = 1,
        // Work off-line.
        CAM_CANCEL = 2,
    }
}
