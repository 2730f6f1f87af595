/*
 * Declares the callback signatures that a request uses to report completion, header sending,
 * header enumeration, upload and download progress, and redirection, plus the reasons a request
 * may be retried.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
    /// <summary>
    /// Download progress counts are int while upload counts are long, so larger download sizes
    /// cannot be passed through this callback.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    /// <summary>
    /// Called just before an redirection would be triggered. Return true if request is not redirected
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// RetryCauses is declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
