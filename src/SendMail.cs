/*
 * Builds mailto links that open the device mail app. One is for general feedback; the other is for
 * support and appends the user's reply address. Subject and body are percent-encoded, and the body
 * carries the device model and operating system.
 */
using UnityEngine;
using System;

public static class SendMail
{
    public static void OpenMailApp()
    {
        var email = "support@candystudio.example";
        
        //subject
        var subject = MyEscapeURL("FEEDBACK/SUGGESTION for SUGAR SNAP");

        //body
        var body = MyEscapeURL("Please Enter your message here" + "\n\n\n\n________\n\n" + "Please Do Not Modify This\n\n" + "Model: " + SystemInfo.deviceModel + "\n\n" + "OS: " + SystemInfo.operatingSystem + "\n\n________");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public static void SendSupportMail(string email, string message)
    {
        var supportEmail = "support@candystudio.example";

        //subject
        var subject = MyEscapeURL("SUPPORT MESSAGE for SUGAR SNAP");


        //body
        var body = MyEscapeURL(message + "________\n\n" + "Please Do Not Modify This\n\n" + "Model: " + SystemInfo.deviceModel + "\n\n" + "OS: " + SystemInfo.operatingSystem + "\n\n" + "Reply Email: " + email + "\n\n________");

        Application.OpenURL("mailto:" + supportEmail + "?subject=" + subject + "&body=" + body);
    }

    static string MyEscapeURL(string url)
    {
        // Also encodes newlines, spaces and ampersands, so the body cannot break the mailto query.
        return Uri.EscapeDataString(url);
    }
}
