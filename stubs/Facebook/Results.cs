// Stand-in for the Facebook SDK for Unity (Facebook.Unity result interfaces): the cancelled login and the graph error this platform answers with.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
        Texture2D Texture { get; }
    }

    internal class CancelledLoginResult : ILoginResult
    {
        public string Error
        {
            get { return null; }
        }

        public IDictionary<string, object> ResultDictionary
        {
            get { return new Dictionary<string, object> { { "cancelled", true } }; }
        }

        public string RawResult
        {
            get { return "{\"cancelled\":true}"; }
        }

        public bool Cancelled
        {
            get { return true; }
        }

        public AccessToken AccessToken
        {
            get { return null; }
        }

        public override string ToString()
        {
            return "LoginResult: cancelled";
        }
    }

    internal class ErrorGraphResult : IGraphResult
    {
        private const string ErrorMessage = "An active access token must be used to query information about the current user.";

        public string Error
        {
            get { return ErrorMessage; }
        }

        public IDictionary<string, object> ResultDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "error", new Dictionary<string, object> { { "message", ErrorMessage }, { "type", "OAuthException" }, { "code", 2500L } } }
                };
            }
        }

        public string RawResult
        {
            get { return Utilities.ToJson(ResultDictionary); }
        }

        public bool Cancelled
        {
            get { return false; }
        }

        public IList<object> ResultList
        {
            get { return null; }
        }

        public Texture2D Texture
        {
            get { return null; }
        }

        public override string ToString()
        {
            return "GraphResult: " + RawResult;
        }
    }
}
