// Stand-in for the social-network SDK (Facebook.Unity): there is no network here, so the user
// accepts every request at once. Init calls back, a login grants the asked permissions to a user
// of this machine, and share and invite complete, each calling back with a result object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }

    class Result : ILoginResult, IShareResult, IAppInviteResult
    {
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public AccessToken AccessToken => FB.IsLoggedIn ? AccessToken.CurrentAccessToken : null;
        public string RawResult => "{" + string.Join(",", ResultDictionary.Select(p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}";
        public override string ToString() => RawResult;
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        internal static void Restart()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("[social] app activated");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            var granted = (token?.Permissions ?? Enumerable.Empty<string>()).Union(permissions).ToList();
            AccessToken.CurrentAccessToken = new AccessToken { UserId = Environment.UserName, Permissions = granted };
            var result = new Result();
            result.ResultDictionary["user_id"] = Environment.UserName;
            callback?.Invoke(result);
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            var result = new Result();
            result.ResultDictionary["posted"] = contentTitle + ": " + contentDescription;
            Debug.Log("[social] shared " + contentURL + " \"" + contentDescription + "\"");
            callback?.Invoke(result);
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                var result = new Result();
                result.ResultDictionary["didComplete"] = true;
                callback?.Invoke(result);
            }
        }
    }
}
