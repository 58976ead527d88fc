// Stand-in for the network-reachability component: requests a check address (GAME_NET_CHECK_URL,
// default http://127.0.0.1:8765/generate_204) off the main thread; a 2xx answer is NetVerified.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }
	public delegate void StatusChangedDelegate(Status newStatus);

	const float RetrySeconds = 10f;
	static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };

	public StatusChangedDelegate statusChangedDelegate;
	// The running check; the host may wait on it. Its result is applied at the next Update.
	public Task<Status> check;
	Status mStatus = Status.PendingVerification;
	float mNextCheck;

	public Status status { get { return mStatus; } }

	void Start()
	{
		StartCheck();
	}

	void Update()
	{
		if (check != null && check.IsCompleted)
		{
			Status s = check.Result;
			check = null;
			mNextCheck = Time.time + RetrySeconds;
			Debug.Log("[Net] " + s);
			if (s != mStatus)
			{
				mStatus = s;
				if (statusChangedDelegate != null)
					statusChangedDelegate(s);
			}
		}
		// Not verified: check again now and then, as the component keeps trying.
		if (check == null && mStatus != Status.NetVerified && Time.time >= mNextCheck)
			StartCheck();
	}

	void StartCheck()
	{
		string url = Environment.GetEnvironmentVariable("GAME_NET_CHECK_URL");
		if (string.IsNullOrEmpty(url))
			url = "http://127.0.0.1:8765/generate_204";
		Debug.Log("[Net] checking " + url);
		check = Task.Run(async () =>
		{
			try
			{
				using (var r = await sHttp.GetAsync(url))
					return r.IsSuccessStatusCode ? Status.NetVerified : Status.Mismatch;
			}
			catch (Exception)
			{
				return Status.Offline;
			}
		});
	}
}
