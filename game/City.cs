/*
 * Fetches a city's weather and its job listings from the server and turns each JSON reply into
 * game state and a callback. RollForWeather writes the parsed weather and energy factor into
 * static Player fields before it calls back, so callers can read the result from either place.
 * GetJobs sends a stored newspaper key with one request only, then builds a Job list along with
 * the location name, two prices and a pending-job flag. Both methods post through WwwManager, and
 * the results reach the caller only through the callback passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using MiniJSON;

public class City
{
    /// <summary>
    /// The callback receives the chosen weather and the item id parsed from "weather_item". With no
    /// reply it receives Sun and -1.
    /// </summary>
    public static void RollForWeather(long cityId, Action<WeatherTypes, long> callback)
    {
        var parameters = new Dictionary<string, string>();
        parameters.Add("c", "" + cityId);
        WwwManager.DoPost(WwwManager.API_URL + "get_weather.php", parameters, delegate (string results)
        {
            // A null reply counts as no answer: the weather falls back to Sun and
            // WeatherEnergyFactor keeps its previous value.
            if (results == null)
            {
                Player.weather = WeatherTypes.Sun;
                callback(Player.weather, -1);
            }
            else
            {
                var result = (IDictionary)Json.Deserialize(results);
                var weather = (string)result["weather"];
                // Concatenating with "" turns the boxed JSON number into text first. The invariant
                // culture means "0.5" parses as 0.5 even on devices whose locale uses a comma as
                // the decimal separator.
                var weatherEnergyFactor = float.Parse(result["weather_energy_factor"] + "", NumberStyles.Any,
                    CultureInfo.InvariantCulture);
                Player.WeatherEnergyFactor = weatherEnergyFactor;

                // Matching is exact and case-sensitive, so any other string, such as "Rain" or
                // "fog", falls through to Sun.
                if (weather.Equals("sun"))
                    Player.weather = WeatherTypes.Sun;
                else if (weather.Equals("cloud"))
                    Player.weather = WeatherTypes.Cloud;
                else if (weather.Equals("rain"))
                    Player.weather = WeatherTypes.Rain;
                else if (weather.Equals("snow"))
                    Player.weather = WeatherTypes.Snow;
                else
                    Player.weather = WeatherTypes.Sun;

                // On failure TryParse writes 0 over the -1, so a missing or non-numeric
                // "weather_item" reaches the callback as 0. Only the no-reply branch passes -1.
                long weatherItemId = -1;
                long.TryParse(result["weather_item"] + "", out weatherItemId);
                callback(Player.weather, weatherItemId);
            }
        });
    }

    /// <summary>
    /// The callback gets the location name, whether any job is applied for but not yet played, the
    /// prices as [call again, new paper], and the jobs. With no reply it gets null, false, null and
    /// an empty list.
    /// </summary>
    public static void GetJobs(long cityId, Action<string, bool, int[], IList<Job>> callback)
    {
        var parameters = new Dictionary<string, string>();
        parameters.Add("c", "" + cityId);
        // The key is deleted as soon as it is added to the parameters, so it goes out with exactly
        // one request, even if that request gets no reply.
        if (PlayerPrefs.HasKey("NEWSPAPER_KEY"))
        {
            parameters.Add("nk", PlayerPrefs.GetInt("NEWSPAPER_KEY") + "");
            PlayerPrefs.DeleteKey("NEWSPAPER_KEY");
        }

        WwwManager.DoPost(WwwManager.API_URL + "get_jobs_for_city.php", parameters, delegate (string results)
        {
            IList<Job> jobs = new List<Job>();
            if (results == null)
            {
                callback(null, false, null, jobs);
                return;
            }

            var result = (IDictionary)Json.Deserialize(results);
            var locationName = result["location_name"] + "";
            var prices = new int[2];
            // A missing or non-numeric price becomes 0, because TryParse writes 0 into the array
            // slot when it fails.
            int.TryParse(result["call_again_price"] + "", out prices[0]);
            int.TryParse(result["new_paper_price"] + "", out prices[1]);
            var hasPendingJob = false;

            var data = (IList)result["data"];
            foreach (var item in data)
            {
                var obj = (IDictionary)item;
                // The required fields go through Parse rather than TryParse, so a missing id,
                // level, search_preassure, applied, played or success value turns into "" and
                // throws FormatException.
                var jobId = long.Parse(obj["id"] + "");
                var jobLevel = int.Parse(obj["job_level"] + "");
                var searchPreassure = int.Parse(obj["search_preassure"] + "");
                // Optional fields are read only when they are present. Otherwise the defaults are
                // chain id 0, a null local name, empty descriptions, max salary 200 and energy 20.
                long jobChainId = 0;
                if (obj["job_chain_id"] != null)
                    jobChainId = long.Parse(obj["job_chain_id"] + "");
                var jobName = (string)obj["name"];
                var sceneName = (string)obj["scene_name"];
                string localName = null;
                if (obj["local_name"] != null)
                    localName = (string)obj["local_name"];
                var descriptionShort = string.Empty;
                if (obj["local_short_description"] != null)
                    descriptionShort = (string)obj["local_short_description"];
                var descriptionBoss = string.Empty;
                if (obj["local_boss_description"] != null)
                    descriptionBoss = (string)obj["local_boss_description"];
                var description = string.Empty;
                if (obj["local_description"] != null)
                    description = (string)obj["local_description"];
                var maxSalary = 200;
                if (obj["max_salary"] != null)
                    maxSalary = int.Parse(obj["max_salary"] + "");
                var energy = 20;
                if (obj["energy"] != null)
                    energy = int.Parse(obj["energy"] + "");

                // Every chain flag starts false. A non-null jobN_success marks that step as
                // played, and its value of 1 marks it as a success.
                var jobPlayedBefore = false;
                var diplomaSuccess = false;
                var job1Success = false;
                var job2Success = false;
                var job3Success = false;
                var job1Played = false;
                var job2Played = false;
                var job3Played = false;

                var applied = int.Parse(obj["applied"] + "") == 1;
                var played = int.Parse(obj["played"] + "") == 1;
                var success = int.Parse(obj["success"] + "") == 1;
                // Concatenation turns a missing chain name into an empty string rather than null.
                var job1Name = obj["job1_name"] + "";
                var job2Name = obj["job2_name"] + "";
                var job3Name = obj["job3_name"] + "";

                // The mere presence of diploma_success marks the job as played before, whatever
                // its value; its value of 1 only sets DiplomaSuccess.
                if (obj["diploma_success"] != null)
                {
                    diplomaSuccess = int.Parse(obj["diploma_success"] + "") == 1;
                    jobPlayedBefore = true;
                }

                if (obj["job1_success"] != null)
                {
                    job1Played = true;
                    job1Success = int.Parse(obj["job1_success"] + "") == 1;
                }

                if (obj["job2_success"] != null)
                {
                    job2Played = true;
                    job2Success = int.Parse(obj["job2_success"] + "") == 1;
                }

                if (obj["job3_success"] != null)
                {
                    job3Played = true;
                    job3Success = int.Parse(obj["job3_success"] + "") == 1;
                }

                // A single applied-but-unplayed job anywhere in the list sets the flag for the
                // whole reply.
                if (applied && !played)
                    hasPendingJob = true;

                var job = new Job
                {
                    JobId = jobId,
                    JobChainId = jobChainId,
                    JobLevel = jobLevel,
                    SearchPreassure = searchPreassure,
                    JobName = jobName,
                    SceneName = sceneName,
                    LocalName = localName,
                    DescriptionShort = descriptionShort,
                    DescriptionBoss = descriptionBoss,
                    Description = description,
                    MaxSalary = maxSalary,
                    Energy = energy,
                    Applied = applied,
                    Played = played,
                    Success = success,
                    JobPlayedBefore = jobPlayedBefore,
                    DiplomaSuccess = diplomaSuccess,
                    JobChainJob1Success = job1Success,
                    JobChainJob2Success = job2Success,
                    JobChainJob3Success = job3Success,
                    JobChainJob1Played = job1Played,
                    JobChainJob2Played = job2Played,
                    JobChainJob3Played = job3Played,
                    JobChainJob1Name = job1Name,
                    JobChainJob2Name = job2Name,
                    JobChainJob3Name = job3Name
                };
                jobs.Add(job);
            }

            // The jobs keep the order the server sent them in.
            callback(locationName, hasPendingJob, prices, jobs);
        });
    }
}
