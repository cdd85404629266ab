/*
 * Forwards each error-level Unity log message to a backend error endpoint as a form request with
 * the message, stack trace, type name and app id. Awake creates the log dictionary and file path
 * and attaches the handler; OnDestroy detaches it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;

public struct Log
{
    string logString;
    string stackTrace;
    LogType type;

    public Log(string logString, string stackTrace, LogType type)
    {
        this.logString = logString;
        this.stackTrace = stackTrace;
        this.type = type;
    }

    /// <summary>
    /// Produces one quoted, comma-separated line; newlines in the stack trace become tabs so the
    /// entry stays on a single line.
    /// </summary>
    public override string ToString()
    {
        return string.Format("\"{0}\", \"{1}\", \"{2}\"", logString, stackTrace.Replace("\n", "\t"), type.ToString());
    }
}

public class BugReporter : MonoBehaviour
{
    Dictionary<string, Log> _logList;
    string _logFilePath;

    void Awake()
    {
        _logList = new Dictionary<string, Log>();
        _logFilePath = Application.dataPath + "/StreamingAssets/log.txt";
        Application.logMessageReceived += HandleLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// Only LogType.Error is reported; warnings, asserts and exceptions have their own types and
    /// are ignored.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error)
            SendReport(logString, stackTrace, type.ToString());
    }

    void SendReport(string message, string stackTrace, string errorType)
    {
        HTTPRequest request = new HTTPRequest(new Uri("https://backend.example/errors"));
        request.AddField("error[message]", "Live Photo: " + message);
		request.AddField("error[stack_trace]", stackTrace);
		request.AddField("error[error_type]", errorType);
		request.AddField("error[app_id]",  Config.APP_ID.ToString());
        request.Timeout = TimeSpan.FromSeconds(5);
        request.Send();
    }

    void WriteLogFile()
    {
        if (_logList.Count > 0) 
            _logList.Clear();
    }

    void SendLogToServer()
    {
        System.IO.File.WriteAllText(_logFilePath, String.Empty);
    }
}
