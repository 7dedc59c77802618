// One row of the item catalogue from get_item_data.php (see ItemDataHandler).
public class ItemData
{
	/// <summary>
	/// Kept as a string here, whereas Item.Id is an int.
	/// </summary>
	public string id;
	public string itemType;
	public string sceneName;
	public string name;
	public string imageUrl;
	public bool isConsumable;
	public bool isEnabled;
	public int backpackSize;
	public int coinsPrice;
	public int sellPrice;
	public int consumableEnergy;
	public int maxEnergyIncrease;
	public int sunChange;
	public int cloudChange;
	public int rainChange;
	public int snowChange;
	public int robberyFactor;
	/// <summary>
	/// One discount per travel mode, in the same order as the four GlobeTravelerTypes: flight,
	/// train, boat, bus.
	/// </summary>
	public int travelDiscountFlight;
	public int travelDiscountTrain;
	public int travelDiscountBoat;
	public int travelDiscountBus;
	public int earningsFactor;
	public int luckFactor;
}
