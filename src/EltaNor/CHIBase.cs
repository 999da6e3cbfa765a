/*
 * Declares generic delegates in the EltaNor namespace for producing a value and receiving an
 * AsyncCallback<T>, plus enums for the HTTP method, request progress, social platform and OAuth
 * version.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using EltaNor;
using System.Runtime.ExceptionServices;

namespace EltaNor
{
    public delegate T AsyncInvokeDelegate<T>();

    /// <summary>
    /// Uses the same T as AsyncInvokeDelegate, so the two pair by type.
    /// </summary>
    public delegate void AsyncCallbackDelegate<T>(AsyncCallback<T> result);

    public enum RequestMethod
    {
        Get,
        Post
    }

    /// <summary>
    /// Waiting is 0, so a defaulted RequestState reads as Waiting.
    /// </summary>
    public enum RequestState
    {
        Waiting,
        Reading,
        Done
    }

    public enum PlatformType
    {
        PLATFORM_SINAWEIBO,
        PLATFORM_TENCENTWEIBO,
        PLATFORM_RENREN,
        PLATFORM_KAIXIN,
        PLATFORM_DOUBAN,
        PLATFORM_WEIXIN,
        PLATFORM_FACEBOOK,
        PLATFORM_TWITTER,
        PLATFORM_LINKEDIN,
        PLATFORM_FOURSQUARE,
        PLATFORM_GOOGLEPLUS
    }

    public enum OAuthVersion
    {
        VERSION_1,
        VERSION_2
    }
}
