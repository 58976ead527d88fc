// Stand-in for the games-service sign-in plugin: a plain stand-in that signs in at once, or fails
// when a test sets GPGManager.TestSignInFails (only tests set it).
using System;
using UnityEngine;

public static class GPGManager
{
	// Set only by tests: sign-in fails.
	public static bool TestSignInFails;

	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;

	// A new process for the plugin: tests that launch the game again in one process call it.
	public static void Reset()
	{
		authenticationSucceededEvent = authenticationFailedEvent = null;
		TestSignInFails = false;
	}

	public static void authenticate()
	{
		if (TestSignInFails)
		{
			Debug.Log("[SignIn] authenticate: failed");
			if (authenticationFailedEvent != null)
				authenticationFailedEvent("Sign-in failed (stand-in)");
			return;
		}
		Debug.Log("[SignIn] authenticate: signed in as stand-in-player");
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent("stand-in-player");
	}
}
