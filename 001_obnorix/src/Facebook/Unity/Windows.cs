/*
 * Declares shared Facebook.Unity types: callback delegates, an HTTP verb enum, app-event parameter
 * name constants, a platform enum and result interfaces that extend IResult. None of them hold
 * logic; other code implements the interfaces and passes these types between calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// T is limited to IResult types, so a callback can only receive result objects such as the
    /// interfaces declared below.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result)
        where T : IResult;

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public static class AppEventParameterName
    {
        /// <summary>
        /// These are compile-time constants, so code that uses them embeds the string, and a
        /// changed value takes effect there only after that code is rebuilt.
        /// </summary>
        public const string ContentID = "fb_content_id";
        public const string ContentType = "fb_content_type";
        public const string Currency = "fb_currency";
        public const string Description = "fb_description";
        public const string Level = "fb_level";
        public const string MaxRatingValue = "fb_max_rating_value";
        public const string NumItems = "fb_num_items";
        public const string PaymentInfoAvailable = "fb_payment_info_available";
        public const string RegistrationMethod = "fb_registration_method";
        public const string SearchString = "fb_search_string";
        public const string Success = "fb_success";
    }

    internal enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer,
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }

        string TargetUrl { get; }

        string Ref { get; }

        IDictionary<string, object> Extras { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }
}
