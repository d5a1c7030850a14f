namespace MatrixUpdate
{
    /// <summary>
    /// The mixer that answered the scan: its name and its IDs.
    /// </summary>
    public class CDeviceInfo
    {
        public string name = "";
        public int appID;
        public int deviceID;

        public string getDevInfo()
        {
            return string.Format("{0}  APP ID: {1:X4}  Device ID: {2:X4}", name, appID, deviceID);
        }
    }
}
