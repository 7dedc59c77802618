// Easing of a traffic vehicle leg.
public enum RockyLeanType
{
	Linear,
	SmoothIn,
	SmoothInAndOut
}
