/*
 * A feedback screen that emails the player's message over SMTP, together with device and game
 * details and exported save and A/B-variable files. Showing the screen exports those files and
 * resets the inputs unless the last send attempt failed. The send button validates the inputs,
 * except in the editor, and starts a coroutine that builds the mail, sends it asynchronously and
 * polls a static flag that the completion callback clears. Static failure counts switch the
 * feature off at a remote limit, and a saved counter records finished sends. Dismissing the screen
 * deletes the exported A/B files and requests fresh cloud data.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using UnityEngine;

public class ScreenSendFeedback : ScreenBase
{
    /// <summary>
    /// This is the recipient when running in the editor, unless the subject redirects the mail.
    /// </summary>
    private const string EDITOR_EMAIL = "dev@studio.example";

    /// <summary>
    /// This is the recipient list for debug builds. It is passed to To.Add as one comma-separated
    /// string.
    /// </summary>
    private const string DEVELOPER_EMAIL = "dev@studio.example, testers@studio.example";

    /// <summary>
    /// The placeholder body is put in the field on show. Sending it unchanged, in any letter case,
    /// is rejected.
    /// </summary>
    private const string GENERIC_BODY = "<empty>";

    /// <summary>
    /// The placeholder address is rejected if left in place, compared case-insensitively.
    /// </summary>
    private const string GENERIC_EMAIL = "user@mail.com";

    /// <summary>
    /// The save is exported under this name, and send_coroutine resolves its path through
    /// SaveStateExporter to attach it.
    /// </summary>
    private const string FILE_NAME_GAME_SAVE = "TycoonShare";

    private const string FILE_NAME_ABV = "TycoonABV.json";

    private const string FILE_NAME_ABV_CACHED = "TycoonABV.Cached.json";

    /// <summary>
    /// The save key counts send attempts that ran to completion, whether they succeeded or failed.
    /// </summary>
    private const string NUM_EMAIL_SENT = "ScreenSendFeedback::NumEmailSent";

    private const string SEPARATOR = "\n\n--------------------\n\n";

    /// <summary>
    /// Failures are shared across screen instances and reset to zero only by a successful send.
    /// IsAvailable turns false once this count reaches the remote limit.
    /// </summary>
    private static int s_fail_count;

    /// <summary>
    /// The flag is set while a send is in flight. send_coroutine polls it, and either the
    /// completion callback or the send-step catch clears it.
    /// </summary>
    private static bool s_is_sending;

    private static string s_error_string;

    [SerializeField]
    private GameObject m_display_message;

    [SerializeField]
    private GameObject m_display_sending;
    
    [SerializeField]
    private GameObject m_display_spinner;

    [SerializeField]
    private UIInput m_input_body;

    [SerializeField]
    private UIInput m_input_email;

    [SerializeField]
    private UIInput m_input_subject;

    [SerializeField]
    private UILabel m_label_sending;

    /// <summary>
    /// This controls whether on_show_start resets the inputs. Every send click clears it and only a
    /// successful send sets it again, so text from a failed attempt is still there on reopening.
    /// </summary>
    private static bool s_clear_fields = true;

    public static bool IsAvailable
    {
        get
        {
            // Every remote sender and recipient setting must be non-empty, the port must be
            // positive, and failures must stay below the limit. For example, a limit of 3 with 3
            // failures makes the screen unavailable.
            return (!String.IsNullOrEmpty(ABVariables.FEEDBACK_RECIPIENT_EMAIL.Value) &&
                    !String.IsNullOrEmpty(ABVariables.FEEDBACK_SENDER_EMAIL.Value) &&
                    !String.IsNullOrEmpty(ABVariables.FEEDBACK_SENDER_HOST.Value) &&
                    !String.IsNullOrEmpty(ABVariables.FEEDBACK_SENDER_PASSWORD.Value) &&
                    !String.IsNullOrEmpty(ABVariables.FEEDBACK_SENDER_USER_NAME.Value) &&
                    ABVariables.FEEDBACK_SENDER_PORT.Value > 0 &&
                    s_fail_count < ABVariables.FEEDBACK_FAIL_LIMIT.Value);
        }
    }

    public static int NumEmailSent
    {
        get { return SaveSystem.get_int(NUM_EMAIL_SENT); }
        private set { SaveSystem.set_int(NUM_EMAIL_SENT, value); }
    }

    public void on_send_click()
    {
        s_clear_fields = false;

        // In the editor all validation is skipped and the raw input values are sent.
        if (Application.isEditor)
        {
            StartCoroutine(send_coroutine());
            return;
        }

        // The trimmed values are written back, so the fields show exactly what gets sent.
        m_input_body.value = m_input_body.value.Trim();

        if (string.IsNullOrEmpty(m_input_body.value) ||
            m_input_body.value.ToLower() == GENERIC_BODY)
        {
            PopupManager.show<PopupGenericMessage>(new object[] { Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_INVALID_FEEDBACK_BODY") });
            return;
        }

        m_input_subject.value = m_input_subject.value.Trim();

        if (string.IsNullOrEmpty(m_input_subject.value))
        {
            PopupManager.show<PopupGenericMessage>(new object[] { Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_INVALID_FEEDBACK_SUBJECT") });
            return;
        }

        // Every space is removed from the address, not just those at the ends.
        m_input_email.value = m_input_email.value.Trim().Replace(" ", string.Empty);

        if (string.IsNullOrEmpty(m_input_email.value) ||
            m_input_email.value.ToLower() == GENERIC_EMAIL ||
            !m_input_email.value.Contains("@") ||
            !m_input_email.value.Contains("."))
        {
            PopupManager.show<PopupGenericMessage>(new object[] { Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_INVALID_FEEDBACK_EMAIL") });
            return;
        }

        StartCoroutine(send_coroutine());
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        // The save is exported under a fixed name so send_coroutine can attach it later.
        SaveSystem.save_game_state(FILE_NAME_GAME_SAVE);

        // These are the paths of the exported current and cached A/B variable states. They are
        // attached on send and deleted on dismiss.
        m_file_path_abv = Singleton<ABVariableFileOverrides>.Instance.export_variable_state(FILE_NAME_ABV, ABTestManager.VariableValueType.Current);
        m_file_path_abv_cached = Singleton<ABVariableFileOverrides>.Instance.export_variable_state(FILE_NAME_ABV_CACHED, ABTestManager.VariableValueType.Cached);
        
        NGUITools.SetActive(m_display_message, true);
        NGUITools.SetActive(m_display_sending, false);
        NGUITools.SetActive(m_display_spinner, false);

        // When the flag is false, the text from an unsent or failed attempt is kept.
        if (s_clear_fields)
        {
            m_input_subject.value = "Taps to Riches";
            m_input_email.value = GENERIC_EMAIL;
            m_input_body.value = GENERIC_BODY;
        }
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        CloudPatchHandler.fetch_new_cloud_data();

        // Each delete has its own try, so an error on the first file still lets the second be
        // removed. Errors are ignored.
        try
        {
            if (File.Exists(m_file_path_abv))
            {
                File.Delete(m_file_path_abv);
            }
        }
        catch (Exception) { }
        
        try
        {
            if (File.Exists(m_file_path_abv_cached))
            {
                File.Delete(m_file_path_abv_cached);
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Builds one 'Label: value' line per identity and device field. Trim drops the trailing
    /// newline.
    /// </summary>
    private string fetch_system_info()
    {
        StringBuilder sb = new StringBuilder(1024);

        sb.AppendLine("Version: " + StringDefinitions.build_version_number());
        sb.AppendLine("Advertiser ID: " + Main.AdvertiserID);
        sb.AppendLine("Vendor ID: " + DeviceUtilities.vendor_id);
        sb.AppendLine("Cloud ID (Last Posted): " + CloudSaveHandler.LastPostedCloudId);
        sb.AppendLine("Cloud ID (Primary): " + CloudSaveHandler.PrimaryId);
        sb.AppendLine("Cloud ID (Secondary): " + CloudSaveHandler.SecondaryIds.to_debug_string());
        sb.AppendLine("Device Model: " + SystemInfo.deviceModel);
        sb.AppendLine("Device Name: " + SystemInfo.deviceName);
        sb.AppendLine("Device Type: " + SystemInfo.deviceType);
        sb.AppendLine("Device Unique Identifier: " + DeviceUtilities.system_info_device_unique_identifier);
        sb.AppendLine("Graphics Device ID: " + SystemInfo.graphicsDeviceID);
        sb.AppendLine("Graphics Device Name: " + SystemInfo.graphicsDeviceName);
        sb.AppendLine("Graphics Device Type: " + SystemInfo.graphicsDeviceType);
        sb.AppendLine("Graphics Device Vendor: " + SystemInfo.graphicsDeviceVendor);
        sb.AppendLine("Graphics Memory Size: " + SystemInfo.graphicsMemorySize);
        sb.AppendLine("Graphics Multi Threaded: " + SystemInfo.graphicsMultiThreaded);
        sb.AppendLine("Graphics Shader Level: " + SystemInfo.graphicsShaderLevel);
        sb.AppendLine("Max Texture Size: " + SystemInfo.maxTextureSize);
        sb.AppendLine("Operating System: " + SystemInfo.operatingSystem);
        sb.AppendLine("Processor Count: " + SystemInfo.processorCount);
        sb.AppendLine("Processor Frequency: " + SystemInfo.processorFrequency);
        sb.AppendLine("Processor Type: " + SystemInfo.processorType);
        sb.AppendLine("Supports Accelerometer: " + SystemInfo.supportsAccelerometer);
        sb.AppendLine("System Memory Size: " + SystemInfo.systemMemorySize);
        sb.AppendLine("Data Path: " + Application.dataPath);

        return sb.ToString().Trim();
    }

    /// <summary>
    /// Lists premium currency history entries under a header, skipping null or empty entries.
    /// </summary>
    private string fetch_currency_premium_history()
    {
        StringBuilder sb = new StringBuilder(1024);

        sb.AppendLine("Currency Premium History:");

        foreach (string item in PlayerResourceManager.fetch_currency_premium_history())
        {
            if (!string.IsNullOrEmpty(item))
            {
                sb.AppendLine(item);
            }
        }

        return sb.ToString().Trim();
    }

    /// <summary>
    /// Uses the same layout for purchase receipts.
    /// </summary>
    private string fetch_product_history()
    {
        StringBuilder sb = new StringBuilder(1024);

        sb.AppendLine("Product Purchase History:");

        foreach (string item in ProductManager.PurchaseHistoryReceipts)
        {
            if (!string.IsNullOrEmpty(item))
            {
                sb.AppendLine(item);
            }
        }

        return sb.ToString().Trim();
    }

    /// <summary>
    /// The body order is player text, the email, system info, game info, premium history, then
    /// purchase history, with SEPARATOR between each pair.
    /// </summary>
    private string fetch_body_text()
    {
        StringBuilder sb = new StringBuilder(1024 * 8);

        sb.Append(m_input_body.value.Trim());
        sb.Append(SEPARATOR);
        sb.Append("Email: " + m_input_email.value.Trim());
        sb.Append(SEPARATOR);
        sb.Append(fetch_system_info());
        sb.Append(SEPARATOR);
        sb.Append(GameMetrics.fetch_game_info());
        sb.Append(SEPARATOR);
        sb.Append(fetch_currency_premium_history());
        sb.Append(SEPARATOR);
        sb.Append(fetch_product_history());

        return sb.ToString().Trim();
    }

    /// <summary>
    /// Attaches the file as octet-stream and copies its creation, write and access times into the
    /// content disposition. The Attachment constructor opens the file, so a missing file throws
    /// into send_coroutine's catch.
    /// </summary>
    private void add_file(string file_name, MailMessage mail)
    {
        Attachment attachment = new Attachment(file_name, "application/octet-stream");
        System.Net.Mime.ContentDisposition disposition = attachment.ContentDisposition;
        
        disposition.CreationDate = File.GetCreationTime(file_name);
        disposition.ModificationDate = File.GetLastWriteTime(file_name);
        disposition.ReadDate = File.GetLastAccessTime(file_name);

        mail.Attachments.Add(attachment);
    }

    /// <summary>
    /// Input stays disabled from the start of the send until dismiss.
    /// </summary>
    private IEnumerator send_coroutine()
    {
        disable_input(this);

        NGUITools.SetActive(m_display_message, false);
        NGUITools.SetActive(m_display_sending, true);
        NGUITools.SetActive(m_display_spinner, true);

        UIHelper.set_loc(m_label_sending, "DESCRIPTION_SEND_FEEDBACK_INFO");

        // Waiting one frame lets the sending view and spinner render before the mail is built.
        yield return null;

        MailMessage mail = new MailMessage();

        s_is_sending = true;

        string id = m_input_email.value.Trim();
        int index_of_amp = id.IndexOf('@');

        if (index_of_amp > 0)
        {
            id = id.Substring(0, index_of_amp);
        }

        id = id.ToUpper();

        string subject = m_input_subject.value.Trim();
        string email = ABVariables.FEEDBACK_RECIPIENT_EMAIL.Value;

        // A single-word subject ending in the checked domain becomes the recipient and takes
        // precedence over the editor and debug routes. Otherwise, release builds use the remote
        // recipient.
        if (!subject.Contains(" ") && subject.ToLower().EndsWith("@studio.example"))
        {
            email = subject;
        }
        else if (Application.isEditor)
        {
            email = EDITOR_EMAIL;
        }
        else if (DebugManager.IsDebugBuild)
        {
            email = DEVELOPER_EMAIL;
        }

        // Any exception while filling the mail increments the fail count, and execution still
        // continues to the send step.
        try
        {
            mail.From = new MailAddress(ABVariables.FEEDBACK_SENDER_EMAIL.Value);
            mail.To.Add(email);
            // For example, id JO with subject Bug gives 'T2R::JO || Bug'.
            mail.Subject = string.Format("T2R::{0} || {1}", id, subject);
            mail.Body = fetch_body_text();

            add_file(SaveStateExporter.get_save_file_path(FILE_NAME_GAME_SAVE), mail);
            add_file(m_file_path_abv, mail);
            add_file(m_file_path_abv_cached, mail);
        }
        catch (Exception e)
        {
            ++s_fail_count;
        }
        
        yield return null;

        try
        {
            SmtpClient client = new SmtpClient();

            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            client.Host = ABVariables.FEEDBACK_SENDER_HOST.Value;
            client.Port = ABVariables.FEEDBACK_SENDER_PORT.Value;
            client.Credentials = new NetworkCredential(ABVariables.FEEDBACK_SENDER_USER_NAME.Value, ABVariables.FEEDBACK_SENDER_PASSWORD.Value);
            client.EnableSsl = true;

            // callback runs when SendAsync finishes and is what ends the polling loop below.
            client.SendCompleted += new SendCompletedEventHandler(callback);

            // ServicePointManager is static, so this check applies process-wide. It accepts only
            // certificates with no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = ((s, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);

            string userState = "send_message";

            // SendAsync returns at once. The user state string comes back in the callback's error
            // messages.
            client.SendAsync(mail, userState);
        }
        catch (Exception e)
        {
            // If setup or SendAsync throws, SendCompleted is not raised, so the flag is cleared
            // here to end the wait.
            ++s_fail_count;
            s_is_sending = false;
        }

        // The loop polls once per frame until the callback or the catch above clears the flag.
        while (s_is_sending)
        {
            yield return null;
        }

        NGUITools.SetActive(m_display_spinner, false);

        // The success text appears only when the static count is zero at this point.
        UIHelper.set_loc(m_label_sending, s_fail_count == 0 ? "DESCRIPTION_SEND_FEEDBACK_SUCCESS" : "DESCRIPTION_SEND_FEEDBACK_ERROR");

        // The result text stays on screen for a fixed wait before cleanup and dismissal.
        yield return GameHelperTycoon.WAIT_FOR_SECONDS_02;

        // Disposing the attachments releases their open file streams before the files are deleted
        // on dismiss.
        mail.Attachments.Dispose();
        mail.Dispose();
        mail = null;

        // The counter increases for every finished attempt, whether it succeeded or failed.
        ++NumEmailSent;

        dismiss();
    }

    /// <summary>
    /// On an error or cancellation the callback records a message and counts a failure. On success
    /// it resets the failure count and lets the next show clear the fields. In every case it clears
    /// s_is_sending, which ends the coroutine's wait.
    /// </summary>
    private void callback(object sender, AsyncCompletedEventArgs e)
    {
        string user_state = (string)e.UserState;

        if (e.Error != null)
        {
            s_error_string = string.Format("ScreenSendFeedback: {0}] {1}", user_state, e.Error.ToString());
            ++s_fail_count;
        }
        else if (e.Cancelled)
        {
            s_error_string = string.Format("ScreenSendFeedback: [{0}] Send canceled", user_state);
            ++s_fail_count;
        }
        else
        {
            s_fail_count = 0;
            s_clear_fields = true;
        }
        
        s_is_sending = false;
    }

    private string m_file_path_abv;
    private string m_file_path_abv_cached;
}
