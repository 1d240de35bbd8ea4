/*
 * Forwards ad requests to methods on the Android activity by name, through one AndroidJavaObject
 * fetched at construction. Every Show, Hide, Has and Set method goes through CallMethod or its
 * typed form. Both do nothing when enable is false, when the app is not running on Android, or
 * when the activity could not be fetched, and the typed form then returns default, so every Has
 * check reads false off Android. ShowVideo stores a callback that AdCallback fires when the host
 * reports a finished video.
 */
using UnityEngine;
using System;

namespace TelleVan.Ad
{
    public class AdBase : IAd
    {
        /// <summary>
        /// The Unity player's current activity, and null on every other platform.
        /// </summary>
        protected AndroidJavaObject _aJavaObject;
        /// <summary>
        /// Only one video callback is held, so a second ShowVideo replaces it before the first
        /// video reports back.
        /// </summary>
        private Action<int> _onVideoShown;
        /// <summary>
        /// Starts true. Turning it off makes every forwarded call do nothing.
        /// </summary>
        private bool _enable = true;

        public AdBase()
        {
            // The activity is read only on Android, so construction elsewhere leaves _aJavaObject
            // null without logging an error.
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                this._aJavaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");

                if (this._aJavaObject == null)
                {
                    Debug.LogError("Can not fetch the android java object");
                }
            }
        }

        public bool enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
            }
        }

        public void CallMethod(string name, params System.Object[] agrus)
        {
            if (!enable)
            {
                return;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                if (this._aJavaObject == null)
                {
                    Debug.LogError("android java object is null, current platform : " + Application.platform);
                    return;
                }

                // An empty argument array goes through the Call overload that takes only the name.
                if (agrus.Length == 0)
                {
                    _aJavaObject.Call(name);
                }
                else
                {
                    _aJavaObject.Call(name, agrus);
                }

                Debug.Log("Call java method : " + name + " , agrus : " + agrus);
            }
        }

        /// <summary>
        /// Returns default(T) in each skipped case, for example false for the bool checks.
        /// </summary>
        public T CallMethod<T>(string name, params System.Object[] agrus)
        {
            if (!enable)
            {
                return default(T);
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                if (this._aJavaObject == null)
                {
                    Debug.LogError("android java object is null, current platform : " + Application.platform);
                    return default(T);
                }

                Debug.Log("Call java method : " + name + " , agrus : " + agrus);
                // Arguments pass through in the given order, so the Java method must accept that
                // order and those types.
                return _aJavaObject.Call<T>(name, agrus);
            }

            return default(T);
        }

        public void ShowInterstitial()
        {
            this.CallMethod("ShowInterstitial");
        }

        public void ShowInterstitial(string pageType, int adType, int customVal)
        {
            this.CallMethod("ShowInterstitial", pageType, adType, customVal);
        }

        public void ShowSpecialInterstitial(bool isShowBefore, string pageType, int adType, int customVal)
        {
            this.CallMethod("ShowSpecialInterstitial", isShowBefore, pageType, adType, customVal);
        }

        public virtual void ShowBanner(TelleVan.Ad.BannerAnchor anchor, string pageType)
        {
            // The anchor is sent as its enum's integer value.
            this.CallMethod("ShowBanner", (int)anchor, pageType);
        }

        public void HideBanner()
        {
            this.CallMethod("HideBanner");
        }

        public bool HasBanner(string pageType)
        {
            return this.CallMethod<bool>("HasBanner", pageType);
        }

        /// <summary>
        /// 广告看完时调用onVideoShown
        /// </summary>
        /// <param name="onVideoShown">int 是客户端传过来的customVal</param>
        public void ShowVideo(string pageType, int customVal, Action<int> onVideoShown)
        {
            // The callback is stored before the request is sent. The request passes customVal and
            // then pageType, the reverse of this method's parameter order.
            this._onVideoShown = onVideoShown;
            this.CallMethod("ShowVideo", customVal, pageType);
        }

        /// <summary>
        /// AdCallback calls this with the value parsed from the host's message. It does nothing if
        /// no video was requested.
        /// </summary>
        internal void InvokeVideoShown(int intParam)
        {
            if (_onVideoShown != null)
            {
                _onVideoShown(intParam);
            }
        }

        public bool HasVideo(string pageType)
        {
            return this.CallMethod<bool>("HasVideo", pageType);
        }

        public void ShowMore(string pageType)
        {
            this.CallMethod("ShowMore", pageType);
        }

        public bool HasMore(string pageType)
        {
            return this.CallMethod<bool>("HasMore", pageType);
        }

        public void ShowNative(int width, int height, int x, int y, string pageType)
        {
            this.CallMethod("ShowNative", width, height, x, y, pageType);
        }

        public bool HasNative(string pageType)
        {
            return this.CallMethod<bool>("HasNative", pageType);
        }

        public void HideNative()
        {
            this.CallMethod("HideNative");
        }

        public bool HasInterstitialGift(string pageType)
        {
            return this.CallMethod<bool>("HasInterstitialGift", pageType);
        }

        public void ShowGift(string pageType, int customVal)
        {
            this.CallMethod("ShowGift", pageType, customVal);
        }

        public bool CheckCtrl(string key)
        {
            return this.CallMethod<bool>("CheckCtrl", key);
        }

        public bool HasInterstitial(string pageType)
        {
            return this.CallMethod<bool>("HasInterstitial", pageType);
        }

        public void ShowExit()
        {
            this.CallMethod("ShowExit");
        }

        public void SetLevel(int level)
        {
            this.CallMethod("SetLevel", level);
        }
    }
}
