// City a tutorial belongs to.
public enum CityEnum
{
	Rome
}
