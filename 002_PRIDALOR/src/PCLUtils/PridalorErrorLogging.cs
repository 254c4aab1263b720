/*
 * Reports a handled exception to App Center Crashes, tagged with the caller's file path, member
 * name and line number. The caller-info attributes fill these in at the call site when the
 * arguments are omitted.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;

namespace PRIDALOR.PCLUtils
{
    public class PridalorErrorLogging
    {
        public static void Write(Exception ex,
            [CallerFilePath] string filePath = "",
            [CallerMemberName] string methodName = "",
            [CallerLineNumber] int lineNumber = 0,
            string customMessage = "")
        {
            var properties = new Dictionary<string, string> {
            { "filepath", filePath },
            { "methodName", methodName },
            { "lineNumber", lineNumber.ToString() }
        };

            Crashes.TrackError(ex, properties);
        }
    }
}
