/*
 * Registers callbacks with ApplifierImpactMobile in Awake and grants a reward whenever a video
 * completes without being skipped. The campaigns-available callback only records a flag, while the
 * open, close, fetch-failed and started callbacks do nothing.
 */
using UnityEngine;

public class ApplifierImpactManager : MonoBehaviour
{

	private bool _campaignsAvailable = false;

	public static bool treatVideo = false;	//to differentiate between reward video item types

	// Use this for initialization
	void Awake ()
	{
		ApplifierImpactMobile.setCampaignsAvailableDelegate (ApplifierImpactCampaignsAvailable);
		ApplifierImpactMobile.setCloseDelegate (ApplifierImpactClose);
		ApplifierImpactMobile.setOpenDelegate (ApplifierImpactOpen);
		ApplifierImpactMobile.setCampaignsFetchFailedDelegate (ApplifierImpactCampaignsFetchFailed);
		ApplifierImpactMobile.setVideoCompletedDelegate (ApplifierImpactVideoCompleted);
		ApplifierImpactMobile.setVideoStartedDelegate (ApplifierImpactVideoStarted);
	}
	
	public void ApplifierImpactCampaignsAvailable ()
	{
		_campaignsAvailable = true;
	}
	
	public void ApplifierImpactCampaignsFetchFailed ()
	{
	}
	
	public void ApplifierImpactOpen ()
	{
	}
	
	public void ApplifierImpactClose ()
	{
	}
	
	public void ApplifierImpactVideoCompleted (string rewardItemKey, bool skipped)
	{
		if (!skipped) {
			// Either a treatReward key or the static treatVideo flag being true grants one treat.
			// Any other completed video grants 2000 food.
			if(rewardItemKey == "treatReward" || treatVideo == true){
				GameStats.AddTreat(1);
			}
			else
			GameStats.AddFood (2000);

		}
	}

	public void ApplifierImpactVideoStarted() {
	}
}
