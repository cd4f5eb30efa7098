// Stand-in for the Applifier Impact plug-in: an ad service that fetches nothing. It keeps the delegates the game sets,
// reports campaigns available on a later frame, and plays each shown video to its unskipped end on a later frame.
using UnityEngine;

public class ApplifierImpactMobile : MonoBehaviour
{
	public delegate void ApplifierImpactCampaignsAvailable();
	public delegate void ApplifierImpactCampaignsFetchFailed();
	public delegate void ApplifierImpactClose();
	public delegate void ApplifierImpactOpen();
	public delegate void ApplifierImpactVideoCompleted(string rewardItemKey, bool skipped);
	public delegate void ApplifierImpactVideoStarted();

	static ApplifierImpactCampaignsAvailable campaignsAvailable;
	static ApplifierImpactCampaignsFetchFailed campaignsFetchFailed;
	static ApplifierImpactClose close;
	static ApplifierImpactOpen open;
	static ApplifierImpactVideoCompleted videoCompleted;
	static ApplifierImpactVideoStarted videoStarted;
	static bool campaignsReady;

	public static void setCampaignsAvailableDelegate(ApplifierImpactCampaignsAvailable action)
	{
		campaignsAvailable = action;
		NextFrame.Later(() =>
		{
			campaignsReady = true;
			if (campaignsAvailable != null)
			{
				campaignsAvailable();
			}
		});
	}

	public static void setCampaignsFetchFailedDelegate(ApplifierImpactCampaignsFetchFailed action)
	{
		campaignsFetchFailed = action;
	}

	public static void setCloseDelegate(ApplifierImpactClose action)
	{
		close = action;
	}

	public static void setOpenDelegate(ApplifierImpactOpen action)
	{
		open = action;
	}

	public static void setVideoCompletedDelegate(ApplifierImpactVideoCompleted action)
	{
		videoCompleted = action;
	}

	public static void setVideoStartedDelegate(ApplifierImpactVideoStarted action)
	{
		videoStarted = action;
	}

	public static bool canShowCampaigns()
	{
		return campaignsReady;
	}

	public static bool canShowImpact()
	{
		return campaignsReady;
	}

	public static bool showImpact(string zoneId)
	{
		if (!campaignsReady)
		{
			return false;
		}
		if (open != null)
		{
			open();
		}
		if (videoStarted != null)
		{
			videoStarted();
		}
		NextFrame.Later(() =>
		{
			if (videoCompleted != null)
			{
				// The zone id comes back as the reward item key, and skipped is always false. The
				// real service reports its own reward item key and whether the viewer skipped.
				videoCompleted(zoneId ?? string.Empty, false);
			}
			if (close != null)
			{
				close();
			}
		});
		return true;
	}
}
