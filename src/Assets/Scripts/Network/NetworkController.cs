using UnityEngine;

namespace Assets.Scripts.Network
{
    public static class NetworkController
    {
        private static InternetReachabilityVerifier mInternetReachabilityVerifier;
        private static bool mInitialized;
        private static GameObject mRoot;

        public static event InternetReachabilityVerifier.StatusChangedDelegate networkStatusChanged;

        public static bool isNetworkVerified
        {
            get{ return mInternetReachabilityVerifier.status == InternetReachabilityVerifier.Status.NetVerified;}
        }

        public static InternetReachabilityVerifier.Status networkState
        {
            get{ return mInternetReachabilityVerifier.status;}
        }
            
        public static void Initialize ()
        {
            mRoot = CreateRoot();

            if(mInternetReachabilityVerifier == null)
            {
                mInternetReachabilityVerifier = CreateInternetReachabilityVerifier(mRoot);
                mInternetReachabilityVerifier.statusChangedDelegate += delegate(InternetReachabilityVerifier.Status iStatus) 
                {
                    if(networkStatusChanged != null)
                    {
                        networkStatusChanged(iStatus);
                    }
                };

				#if UNITY_EDITOR
				mInternetReachabilityVerifier.showDebug = false;
				#endif
            }

            mInitialized = true;
        }

        private static InternetReachabilityVerifier CreateInternetReachabilityVerifier(GameObject iRoot)
        {
            GameObject _go = new GameObject("Internet Reachability Verifier");
            _go.transform.parent = iRoot.transform;
            return _go.AddComponent<InternetReachabilityVerifier>();
        }


        private static GameObject CreateRoot ()
        {
            return new GameObject("Network Root");
        }
    }

}
