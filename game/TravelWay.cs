/*
 * Represents one travel option to a destination by a transport type, carrying display data
 * (prices, energy gain, wait) and purchased-ticket data (ticket id, departure timestamp, priority
 * flag). The three constructors fill different subsets of fields, and SetData overwrites the
 * display subset on an existing instance. The formatting methods turn a wait duration, or the time
 * left until departure, into zero-padded hh:mm:ss text. IsReady decides whether a ticket can be
 * used, and Buy posts the purchase and reports back through a callback. Two instances are equal
 * when destination and transport type match, so lists and hash sets treat them as the same route.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class TravelWay
{
	public TransportationTypes TransportationType;
	//for purchase usage only
	public long TicketId;
	public long OriginId;
	
	public long DestinationId;
	public string DestinationAirportCode;
	public string DestinationCityName;
	public string DestinationCountryName;
	public string FlagImageUrl;

	public int UnlockPrice;
	public int Price;
	public int DiscountedPrice;
	public int EnergyGain;

	public long Timestamp;
	public DateTime TimestampDate;
	public int WaitTimeSeconds;

	public bool PurchasedPrio;

	public bool Ready;

	/// <summary>
	/// Leaves the flag URL, airport code, unlock price and all ticket fields at their defaults.
	/// </summary>
	public TravelWay (TransportationTypes trasportationType, long destinationId, string destinationCityName, string destinationCountryName, int price, int discountedPrice, int energyGain, int waitTimeSeconds)
	{
		TransportationType = trasportationType;
		DestinationId = destinationId;
		DestinationCityName = destinationCityName;
		DestinationCountryName = destinationCountryName;
		Price = price;
		DiscountedPrice = discountedPrice;
		EnergyGain = energyGain;
		WaitTimeSeconds = waitTimeSeconds;
	}

	public TravelWay (TransportationTypes trasportationType, long destinationId, string destinationCityName, string destinationCountryName, int price, int discountedPrice, int energyGain, int waitTimeSeconds, string flagImage, string airportCode, int unlockPrice)
	{
		TransportationType = trasportationType;
		DestinationId = destinationId;
		UnlockPrice = unlockPrice;
		FlagImageUrl = flagImage;
		DestinationCityName = destinationCityName;
		DestinationCountryName = destinationCountryName;
		DestinationAirportCode = airportCode;
		Price = price;
		DiscountedPrice = discountedPrice;
		EnergyGain = energyGain;
		WaitTimeSeconds = waitTimeSeconds;
	}

	/// <summary>
	/// DateTime(long) reads the value as ticks, not seconds. WaitTimeSeconds and the prices stay 0
	/// here.
	/// </summary>
	public TravelWay (long ticketId, TransportationTypes trasportationType, long destinationId, long timestamp, bool purchasedPrio)
	{
		TicketId = ticketId;
		TransportationType = trasportationType;
		DestinationId = destinationId;
		Timestamp = timestamp;
		PurchasedPrio = purchasedPrio;
		TimestampDate = new DateTime (timestamp);
	}
	
	/// <summary>
	/// Overwrites the same fields as the eleven-argument constructor. TicketId, Timestamp,
	/// TimestampDate, PurchasedPrio and Ready are left as they were.
	/// </summary>
	public void SetData (TransportationTypes trasportationType, long destinationId, string destinationCityName, string destinationCountryName, int price, int discountedPrice, int energyGain, int waitTimeSeconds, string flagImage, string airportCode, int unlockPrice)
	{
		TransportationType = trasportationType;
		DestinationId = destinationId;
		UnlockPrice = unlockPrice;
		FlagImageUrl = flagImage;
		DestinationCityName = destinationCityName;
		DestinationCountryName = destinationCountryName;
		DestinationAirportCode = airportCode;
		Price = price;
		DiscountedPrice = discountedPrice;
		EnergyGain = energyGain;
		WaitTimeSeconds = waitTimeSeconds;
	}

	public string getWaitTimeTextLong (string separator = ":")
	{
		// TimeSpan(0, 0, s) normalises the seconds into hours, minutes and seconds, and each part
		// below 10 gets a leading zero. For 3725 seconds with the default separator, the result is
		// 01:02:05.
		TimeSpan t = new TimeSpan (0, 0, WaitTimeSeconds);
		string s = string.Empty;
		if (t.Hours < 10)
		{
			s += "0" + t.Hours;
		}
		else
		{
			s += t.Hours;
		}
		s += separator;
		if (t.Minutes < 10)
		{
			s += "0" + t.Minutes;
		}
		else
		{
			s += t.Minutes;
		}
		s += separator;
		if (t.Seconds < 10)
		{
			s += "0" + t.Seconds;
		}
		else
		{
			s += t.Seconds;
		}
		
		return s;
	}

	public string getDepartureTimeTextLong (string separator = ":")
	{
		// A departure already in the past gives all-zero text rather than a negative span. A
		// departure 90 seconds ahead yields 00:01:30.
		if (TimestampDate < DateTime.Now)
		{
			return "00" + separator + "00" + separator + "00";
		}
		TimeSpan t = TimestampDate.Subtract (DateTime.Now);
		string s = string.Empty;
		if (t.Hours < 10)
		{
			s += "0" + t.Hours;
		}
		else
		{
			s += t.Hours;
		}
		s += separator;
		if (t.Minutes < 10)
		{
			s += "0" + t.Minutes;
		}
		else
		{
			s += t.Minutes;
		}
		s += separator;
		if (t.Seconds < 10)
		{
			s += "0" + t.Seconds;
		}
		else
		{
			s += t.Seconds;
		}
		
		return s;
	}

	public bool IsReady ()
	{
		// A ticket counts as usable when flagged Ready, when bought with priority, or once its
		// departure time has passed.
		return Ready || PurchasedPrio || DateTime.Now > TimestampDate;
	}

	public void Buy (Action<bool, int, long> callback)
	{
		//AVAILABLE PARAMETERS
		// 'DESTINATION_CITY_ID' => int
		// 'DESTINATION_TRAVEL_TYPE' => int
		// 'DEPARTURE_TIME' => unixtimestamp
		// 'DEPARTURE_RELATIVE_TIMESTAMP' => int
		// 'COST' => int			
		
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("c", Player.currentCityId + string.Empty);
		parameters.Add ("d", DestinationId + string.Empty);
		parameters.Add ("t", (int)TransportationType + string.Empty);
		
		TimeSpan ts = DateTime.Now.Subtract (new DateTime (1970, 1, 1, 0, 0, 0));
		// dt is the current whole seconds since the Unix epoch plus the wait. For example, 1000000
		// now with a 600-second wait sends 1000600, while dtl sends the 600 alone.
		parameters.Add ("dt", ((int)ts.TotalSeconds + WaitTimeSeconds) + string.Empty);
		parameters.Add ("dtl", WaitTimeSeconds + string.Empty);
		
		// The discounted price is what gets sent as the cost, not Price.
		parameters.Add ("p", DiscountedPrice + string.Empty);
		
		// The callback receives (false, -1, -1) for no response or for a reply without a success
		// key. Otherwise it receives true with the parsed code and ticket id.
		WwwManager.DoPost (WwwManager.API_URL + "purchase_travel_ticket.php", parameters, (string results) => {
			if (results != null)
			{
				IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize (results);
				
				if (dic.Contains ("success"))
				{
					int tempCode = -1;
					// A missing or unparsable code stays -1; a missing ticket id is left at 0 even
					// though success is reported.
					if (!int.TryParse (dic ["code"] + string.Empty, out tempCode)) tempCode = -1;
					
					long id = 0;
					long.TryParse (dic ["ticket_id"] + string.Empty, out id);

					callback (true, tempCode, id);
				} 
				else
				{
					callback (false, -1, -1);
				}
			}
			else
			{
				callback (false, -1, -1);
			}
			
		}, false);
	}

	public override bool Equals (object obj)
	{
		// Only DestinationId and TransportationType are compared; prices, ticket id and timestamps
		// are ignored. Null or any other type gives false.
		if (obj is TravelWay)
		{
			TravelWay way = (TravelWay)obj;
			if (DestinationId == way.DestinationId && TransportationType == way.TransportationType)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	public override int GetHashCode ()
	{
		// Combines the same two fields Equals compares, so equal routes produce equal hashes.
		return DestinationId.GetHashCode () ^ TransportationType.GetHashCode ();
	}
}
