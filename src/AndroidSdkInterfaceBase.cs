/// <summary>
/// The SDK wrapper for Android channels. The Android SDK is called through its Java bridge, which
/// is not there outside the device, so every call keeps SdkInterfaceBase's defaults.
/// </summary>
public class AndroidSdkInterfaceBase<T> : SdkInterfaceBase<T> where T : class, new()
{
}
