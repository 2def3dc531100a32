/*
 * Pairs a request with its WWW download; ResponseText gives the body only without an error,
 * otherwise null.
 */
using UnityEngine;

public class WWWRequest
{
    public AbstractRequest request;
    public WWW www;

    public WWWRequest(AbstractRequest request, WWW www)
    {
        this.request = request;
        this.www = www;
    }

    public string ResponseText()
    {
        return www != null && string.IsNullOrEmpty(www.error) ? www.text : null;
    }
}
