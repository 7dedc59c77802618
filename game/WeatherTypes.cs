// City weather; sent to get_store.php as its int value.
public enum WeatherTypes
{
	Sun = 1,
	Cloud = 2,
	Rain = 3,
	Snow = 4
}
