/*
 * Plain data for one day's daily reward as parsed from the server's JSON reply.
 */
using UnityEngine;

public class DailyReward
{
    public long Id;
    public int Day;
    public string RewardAmount;
    public bool Received;
}
