/*
 * Holds one friend row's data, parsed from the server friends list.
 */
using System;

public class AskForCoinsFriend {
	public string FacebookId;
	public string Name;
	public string Location;
	public string BackpackImageUrl;
	public Int64 Coins;
	public bool Pending;
}
