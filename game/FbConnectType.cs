// Which save to keep when linking Facebook: not chosen yet, the device's or the server's.
public enum FbConnectType
{
	Unknown,
	Device,
	Server
}
