/*
 * Collects hardware and OS details from Unity's SystemInfo, logs them as one text block, and rates
 * the device as level 1, 2 or 3; getDeviceLevel is the entry point and reruns the collection on
 * every call.
 */
using UnityEngine;
using System.Text;

public class DeviceController {
    public static int s_ScreenWidth = 0;
    public static int s_ScreenHeight;
    private StringBuilder info = new StringBuilder();
    /// <summary>
    /// Defaults to 3 when no threshold in init matches; nothing in this class raises it again.
    /// </summary>
    private int deviceLevel = 3;

    public DeviceController()
    {

    }

    private void init()
    {
        info.AppendLine("设备与系统信息:");
        GetMessage("设备模型", SystemInfo.deviceModel);
        GetMessage("设备名称", SystemInfo.deviceName);
        GetMessage("设备类型（PC电脑，掌上型）", SystemInfo.deviceType.ToString());
        GetMessage("系统内存大小MB", SystemInfo.systemMemorySize.ToString());
        GetMessage("操作系统", SystemInfo.operatingSystem);
        GetMessage("处理器的名称", SystemInfo.processorType);
        GetMessage("处理器的数量", SystemInfo.processorCount.ToString());
        GetMessage("处理器的频率", SystemInfo.processorFrequency.ToString());
        GetMessage("设备唯一标识符", SystemInfo.deviceUniqueIdentifier);
        GetMessage("显卡ID", SystemInfo.graphicsDeviceID.ToString());
        GetMessage("显卡名称", SystemInfo.graphicsDeviceName);
        GetMessage("显卡类型", SystemInfo.graphicsDeviceType.ToString());
        GetMessage("显卡供应商", SystemInfo.graphicsDeviceVendor);
        GetMessage("显卡供应唯一ID", SystemInfo.graphicsDeviceVendorID.ToString());
        GetMessage("显卡版本号", SystemInfo.graphicsDeviceVersion);
        GetMessage("显存大小MB", SystemInfo.graphicsMemorySize.ToString());
        GetMessage("显卡是否支持多线程渲染", SystemInfo.graphicsMultiThreaded.ToString());
        GetMessage("支持的渲染目标数量", SystemInfo.supportedRenderTargetCount.ToString());
        Debug.Log(info.ToString());
        // Any one weak resource decides the level: 4 processors, 4096 MB RAM and 1024 MB video
        // memory skip the first test but meet processorCount <= 4, giving level 2.
        if (SystemInfo.processorCount <= 2 || SystemInfo.systemMemorySize <= 1024 || SystemInfo.graphicsMemorySize <= 256)
        {
            deviceLevel = 1;
        }
        else if (SystemInfo.processorCount <= 4 || SystemInfo.systemMemorySize <= 2048 || SystemInfo.graphicsMemorySize <= 512)
        {
            deviceLevel = 2;
        }
    }

    public int getDeviceLevel()
    {
        init();
        return deviceLevel;
    }

    /// <summary>
    /// Appends a line as label:value only when exactly two strings are passed; any other count adds
    /// nothing.
    /// </summary>
    private void GetMessage(params string[] str)
    {
        if (str.Length == 2)
            info.AppendLine(str[0] + ":" + str[1]);
    }
}
