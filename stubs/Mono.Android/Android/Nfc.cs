// Stand-in for Mono.Android's Android.Nfc and Android.Nfc.Tech: the phone's NFC adapter
// (present and enabled as StandIn.Phone says), NDEF messages and tags. A tag held to the phone
// is dispatched by StandIn.Phone.HoldNfcTag.
using System;
using System.Linq;

namespace Android.Nfc
{
    public sealed class NfcAdapter : Java.Lang.Object
    {
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ActionTechDiscovered = "android.nfc.action.TECH_DISCOVERED";
        public const string ExtraNdefMessages = "android.nfc.extra.NDEF_MESSAGES";
        public const string ExtraTag = "android.nfc.extra.TAG";
        public const string ExtraId = "android.nfc.extra.ID";

        static readonly NfcAdapter instance = new NfcAdapter();

        NfcAdapter()
        {
        }

        /// <summary>The phone's adapter, or null when it has no NFC.</summary>
        public static NfcAdapter GetDefaultAdapter(Android.Content.Context context) => StandIn.Phone.NfcPresent ? instance : null;

        public bool IsEnabled => StandIn.Phone.NfcEnabled;

        /// <summary>While the activity is in front, tags matching the filters or tech lists go to it.</summary>
        public void EnableForegroundDispatch(Android.App.Activity activity, Android.App.PendingIntent intent, Android.Content.IntentFilter[] filters, string[][] techLists)
        {
            // The activity's state is not checked here; Android throws IllegalStateException
            // unless the activity is resumed.
            StandIn.Phone.NfcDispatch = new StandIn.NfcForegroundDispatch(activity, intent, filters, techLists);
        }

        public void DisableForegroundDispatch(Android.App.Activity activity)
        {
            if (StandIn.Phone.NfcDispatch?.Activity == activity)
            {
                StandIn.Phone.NfcDispatch = null;
            }
        }
    }

    public sealed class NdefMessage : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly NdefRecord[] records;

        public NdefMessage(NdefRecord[] records)
        {
            if (records == null || records.Length == 0)
            {
                throw new ArgumentException("must have at least one record");
            }
            this.records = (NdefRecord[])records.Clone();
        }

        public NdefMessage(NdefRecord record, params NdefRecord[] records) : this(new[] { record }.Concat(records).ToArray())
        {
        }

        public NdefRecord[] GetRecords() => (NdefRecord[])records.Clone();
    }

    public sealed class NdefRecord : Java.Lang.Object, Android.OS.IParcelable
    {
        public const short TnfMimeMedia = 2;

        readonly byte[] type;
        readonly byte[] payload;

        /// <summary>
        /// The id argument is dropped and no record is validated here; Android keeps the id and
        /// throws on a TNF and field combination that is not allowed.
        /// </summary>
        public NdefRecord(short tnf, byte[] type, byte[] id, byte[] payload)
        {
            Tnf = tnf;
            this.type = type ?? new byte[0];
            this.payload = payload ?? new byte[0];
        }

        public short Tnf { get; }

        public static NdefRecord CreateMime(string mimeType, byte[] mimeData)
            => new NdefRecord(TnfMimeMedia, System.Text.Encoding.ASCII.GetBytes(mimeType.ToLowerInvariant()), null, mimeData);

        public byte[] GetPayload() => (byte[])payload.Clone();

        /// <summary>The MIME type of a MIME record, or null.</summary>
        public string ToMimeType()
        {
            // Only MIME records give a type here; Android also gives text/plain for a well-known
            // text record.
            if (Tnf == TnfMimeMedia)
            {
                return System.Text.Encoding.ASCII.GetString(type).ToLowerInvariant();
            }
            return null;
        }
    }

    public sealed class Tag : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly byte[] id;
        readonly string[] techList;

        internal Tag(byte[] id, string[] techList)
        {
            this.id = (byte[])id.Clone();
            this.techList = (string[])techList.Clone();
        }

        public byte[] GetId() => (byte[])id.Clone();

        public string[] GetTechList() => (string[])techList.Clone();

        public override string ToString() => "TAG: Tech [" + string.Join(", ", techList) + "]";
    }
}

namespace Android.Nfc.Tech
{
    /// <summary>The NDEF technology of a tag.</summary>
    public sealed class Ndef : Java.Lang.Object
    {
        Ndef()
        {
        }
    }
}
