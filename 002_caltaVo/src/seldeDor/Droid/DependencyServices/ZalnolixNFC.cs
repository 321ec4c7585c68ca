/*
 * Reads NFC tags through Android foreground dispatch and reports them as NFCResult through the
 * Scanned event. The constructor captures CaltaVo_Android.CurrentActivity and the default adapter,
 * and subscribes to CaltaVo_Android.NewIntent. StartListening must run before tags arrive: it
 * points dispatch at that activity, and each intent it then receives goes to NewIntent, which
 * parses it and raises Scanned. ScanAsync wraps this as a one-shot wait, and StopListening turns
 * dispatch off. The IsListening field keeps ScanAsync from starting or stopping dispatch that
 * another caller owns.
 */
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using seldeDor.DependencyServices;
using System;
using System.Text;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(seldeDor.Droid.DependencyServices.ZalnolixNFC))]

namespace seldeDor.Droid.DependencyServices
{
  public class ZalnolixNFC : INFC
  {
    public event EventHandler<NFCResult> Scanned;

    /// <summary>
    /// True only when the NFC permission is granted and the device has an adapter.
    /// </summary>
    public bool IsAvailable
    {
      get
      {
        var context = global::Android.App.Application.Context;
        if (context.CheckCallingOrSelfPermission(global::Android.Manifest.Permission.Nfc) != global::Android.Content.PM.Permission.Granted)
          return false;

        return nfcAdapter != null;
      }
    }

    public bool ISEnabled
    {
      get
      {
        // Without an adapter this is false and never throws.
        return nfcAdapter?.IsEnabled ?? false;
      }
    }

    /// <summary>
    /// Returns the first tag scanned (the same result Scanned subscribers get), or a result that
    /// carries the error. There is no timeout, and the wait lasts until some tag raises Scanned.
    /// </summary>
    public async Task<NFCResult> ScanAsync()
    {
      ErrorManagment.ZalnolixTemplate_Error error = null;
      NFCResult result = null;
      // Only a scan that started dispatch itself stops it in finally. A listener started elsewhere
      // stays active.
      bool startedListening = false;

      try
      {
        if (!IsListening)
        {
          StartListening(out error);
          startedListening = true;
        }

        if (error == null)
        {
          // The count starts at zero, so WaitAsync blocks until the Scanned handler calls Release.
          var semaphore = new System.Threading.SemaphoreSlim(0);

          EventHandler<NFCResult> eventHandler = (sender, args) =>
          {
            result = args;
            semaphore.Release();
          };

          this.Scanned += eventHandler;

          // ConfigureAwait(true) resumes on the captured context, which is usually the UI thread.
          await semaphore.WaitAsync().ConfigureAwait(true);

          this.Scanned -= eventHandler;
          semaphore.Dispose();
        }
        else
        {
          result = new NFCResult
          {
            Error = error,
          };
        }
      }
      catch (Exception e)
      {
        error = new ErrorManagment.ZalnolixTemplate_Error()
        {
          ErrorCode = ErrorManagment.ErrorCode.InvalidRequest,
          Message = e.Message,
        };
        result = new NFCResult
        {
          Error = error,
        };
        return result;
      }
      finally
      {
        if (startedListening)
        {
          StopListening();
        }
      }
      return result;
    }

    /// <summary>
    /// Errors are returned through the out parameter instead of thrown. It is null on success, and
    /// IsListening is set only then.
    /// </summary>
    public void StartListening(out ErrorManagment.ZalnolixTemplate_Error error)
    {
      error = null;
      if (!IsAvailable)
      {
        error = new ErrorManagment.ZalnolixTemplate_Error()
        {
          ErrorCode = ErrorManagment.ErrorCode.InvalidRequest,
          Message = "NFC not available",
        }; ;
        return;
      }

      if (!ISEnabled)
      {
        error = new ErrorManagment.ZalnolixTemplate_Error()
        {
          ErrorCode = ErrorManagment.ErrorCode.InvalidRequest,
          Message = "NFC is not enabled",
        }; ;
        return;
      }
      try
      {

        var tagDiscovered = new IntentFilter(NfcAdapter.ActionNdefDiscovered);
        tagDiscovered.AddDataType("*/*");

        IntentFilter[] tagFilters = { tagDiscovered };

        Android.App.Activity activity = this.currentActitity;
        // SingleTop sends the tag intent to the running activity rather than starting a new
        // instance.
        var intent = new Intent(activity, activity.GetType()).AddFlags(ActivityFlags.SingleTop);
        // Mutable, because the system adds the tag to it.
        var pendingIntent = PendingIntent.GetActivity(activity, 0, intent, PendingIntentFlags.Mutable);

        // The tech list holds only the Ndef class, so tags that do not support Ndef are not
        // dispatched.
        nfcAdapter.EnableForegroundDispatch(activity, pendingIntent, tagFilters, new string[][] { new string[] { Java.Lang.Class.FromType(typeof(Ndef)).Name } });

        IsListening = true;
      }
      catch (Exception e)
      {
        error = new ErrorManagment.ZalnolixTemplate_Error()
        {
          ErrorCode = ErrorManagment.ErrorCode.InvalidRequest,
          Message = e.Message,
        }; ;
      }
    }

    public void StopListening()
    {
      // This is safe without an adapter, and IsListening is cleared either way.
      nfcAdapter?.DisableForegroundDispatch(currentActitity);
      IsListening = false;
    }

    public ZalnolixNFC()
    {
      // The activity is fixed at construction. Later dispatch calls use this instance even if
      // another activity is in front.
      currentActitity = CaltaVo_Android.CurrentActivity;
      nfcAdapter = NfcAdapter.GetDefaultAdapter(currentActitity);
      CaltaVo_Android.NewIntent += (sender, args) =>
      {
        NewIntent(args);
      };
    }
    private Android.Nfc.NfcAdapter nfcAdapter;
    private Android.App.Activity currentActitity;
    bool IsListening;
    /// <summary>
    /// Handles three actions. Only the NDEF and tech cases raise Scanned; any other action is
    /// ignored.
    /// </summary>
    private void NewIntent(Android.Content.Intent intent)
    {
      string action = intent.Action;
      if (action == NfcAdapter.ActionNdefDiscovered)
      {
        string intentType = intent.Type ?? string.Empty;

        var rawMesssages = intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages);

        // Only the first record of the first message is read, and its payload bytes are decoded as
        // ASCII.
        Android.Nfc.NdefMessage message = (Android.Nfc.NdefMessage)rawMesssages[0];
        Android.Nfc.NdefRecord record = message.GetRecords()[0];
        string intentmsgName = System.Text.Encoding.ASCII.GetString(record.GetPayload());

        Android.Nfc.Tag tag = intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Android.Nfc.Tag;
        byte[] tagId = tag.GetId();
        // The tag ID bytes become uppercase hex without separators; for example, bytes 04 A1 2F
        // give "04A12F".
        var Tagid_string = BitConverter.ToString(tagId).Replace("-", string.Empty);

        Scanned?.Invoke(this, new NFCResult()
        {
          Error = null,
          IntentType = intentType,
          IntentmsgName = intentmsgName,
          Tagid_string = Tagid_string,
        });

        return;
      }
      else if (action == NfcAdapter.ActionTagDiscovered)
      {
        // In this branch the tag is read but no event is raised.
        Android.Nfc.Tag tag = (Android.Nfc.Tag)intent.GetParcelableExtra(NfcAdapter.ExtraTag);
        var id = tag.ToString();

        return;
      }
      else if (action == NfcAdapter.ActionTechDiscovered)
      {
        Android.Nfc.Tag tag = (Android.Nfc.Tag)intent.GetParcelableExtra(NfcAdapter.ExtraTag);
        var id = tag.ToString();

        // The tag's ToString text is used as the ID here, and the intent fields are left unset.
        Scanned?.Invoke(this, new NFCResult()
        {
          Error = null,
          Tagid_string = id,
        });
      }
    }
  }
}
