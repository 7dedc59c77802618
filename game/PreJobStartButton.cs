/*
 * A start button that allows only one start_job.php request at a time, using mayClick. It posts
 * the user job id. When success is true and code is 0, it copies the job's fields into
 * ParameterPassing for the job scene and loads that scene. Any other outcome, including no
 * response, allows clicking again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class PreJobStartButton : MonoBehaviour {
	public PreJobController preJobController;
	public bool mayClick = true;

	public void Clicked () {
		if (!mayClick) {
			return;
		}
		
		mayClick = false;

		Dictionary<string, string> postData = new Dictionary<string, string>();
		postData.Add("j", "" + preJobController.Job.UserJobId);

		WwwManager.DoPost(WwwManager.API_URL + "start_job.php", postData, delegate (string results) {
			if (results != null) {
				IDictionary json = (IDictionary) Json.Deserialize(results);
					
				// The cast throws if success is missing or not a boolean.
				if ((bool) json["success"]) {
					int code = -1;
					// A missing or non-numeric code becomes -1 and is handled as a failure.
					if (!int.TryParse("" + json["code"], out code)) code = -1;
					
					// mayClick stays false here because the scene is being replaced.
					if (code == 0) { // Success, start job
						ParameterPassing.PutParameter("job_name", preJobController.Job.LocalName + "");
						ParameterPassing.PutParameter("user_job_id", "" + preJobController.Job.UserJobId);
						ParameterPassing.PutParameter("job_id", "" + preJobController.Job.JobId);
						ParameterPassing.PutParameter("salary_per_item", "" + preJobController.Job.SalaryPerItem);
						ParameterPassing.PutParameter("description", preJobController.Job.Description + "");
						ParameterPassing.PutParameter("min_success_salary", "" + preJobController.Job.MinSuccessSalary);
						ParameterPassing.PutParameter("job_level", "" + preJobController.Job.JobLevel);

						SceneLoadingScript.Load(preJobController.Job.SceneName, false);
					} else {
						if (code == 1) { // Insufficient energy
							Debug.LogError("Insufficient energy.");
						}
						mayClick = true;
					}
				} else {
					mayClick = true;
				}
			} else {
				mayClick = true;
			}
		}, false);
	}
}
