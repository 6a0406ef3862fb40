/*
 * Keeps its text in Content, not Exception.Message; HttpResponse throws it with one of the two
 * static strings.
 */
using System;

class HttpResponseException : Exception
{
    public string Content;
    public HttpResponseException(string exception)
    {
        Content = exception;
    }

    public static string BAD_RESPONSE = "Bad response";
    public static string RESPONSE_NOT_OK = "Response is not 2xxx";
}
