// Travel mode of the globe animation; the same ids as TransportationTypes, which it is cast from.
public enum GlobeTravelerTypes
{
	Flight = 1,
	Train = 2,
	Boat = 3,
	Bus = 4
}
