// Whether the on-screen keyboard is open.
public static class KeyboardManager
{
	public static bool Open;
}
