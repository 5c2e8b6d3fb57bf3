/*
 * Builds a signature blob byte by byte with BinaryWriter, parses it through SignatureData, and
 * checks the parsed fields, the rendered bitmap, the SIG and SIGP text exports and the rebuilt
 * blob. Other tests pass the same blob through SigGenerate to get a base64 PNG and an encrypted
 * blob. The encrypted blob is opened with the test certificate's private key using RSA with OAEP,
 * then AES with the first 32 bytes as key and the next 16 as IV. The last group encrypts an XML
 * configuration with TripleDES keyed by an MD5 hash and reads it back through ReadConfig, then
 * probes PenDisplay on a machine without a pen display.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using SigUtil;
using Xunit;

public class SigUtilTests
{
    // Two strokes, {X, Y, pressure, unit} per point: a three-point line and a single dot.
    static readonly int[][] Strokes = { new[] { 10, 10, 5, 1, 60, 40, 6, 1, 110, 10, 7, 1 }, new[] { 30, 30, 8, 1 } };

    /// <summary>
    /// Serialises Strokes as little-endian Int32 values: the stroke count, then for each stroke its
    /// point count followed by every value of the stroke. For the two strokes here that is 2, 3,
    /// twelve values, 1, four values, which makes 19 integers or 76 bytes.
    /// </summary>
    static byte[] StrokeBytes()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write(Strokes.Length);
        foreach (int[] stroke in Strokes)
        {
            // Each point is four integers, so the point count is the value count divided by four:
            // 12 / 4 = 3 and 4 / 4 = 1.
            w.Write(stroke.Length / 4);
            foreach (int value in stroke)
            {
                w.Write(value);
            }
        }
        return ms.ToArray();
    }

    // "$VPAD$2.0$" blob: signer fields, owner, 200x100, time_t 1700000000, offset +3600 s, clear strokes.
    static byte[] SignatureBlob()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        // Each string is written as its UTF-8 byte length followed by the bytes. The parse test
        // reads them back in this order as first name, last name, e-mail, location and owner after
        // the marker.
        foreach (string field in new[] { "$VPAD$2.0$", "Ada", "Lovelace", "ada@example.org", "London", "owner" })
        {
            byte[] bytes = Encoding.UTF8.GetBytes(field);
            w.Write(bytes.Length);
            w.Write(bytes);
        }
        w.Write(200);
        w.Write(100);
        // Written as a long, so the time stamp takes eight bytes, while the width, height and
        // offset take four each.
        w.Write(1700000000L);
        w.Write(3600);
        byte[] strokes = StrokeBytes();
        // A zero goes ahead of the length-prefixed stroke block; the parse test expects
        // IsEncrypted false from this blob and RawDataBytes equal to exactly these stroke bytes.
        w.Write(0);
        w.Write(strokes.Length);
        w.Write(strokes);
        return ms.ToArray();
    }

    [Fact]
    public void SignatureData_ParsesBlobAndRendersStrokes()
    {
        SignatureData sig = new SignatureData(SignatureBlob());

        Assert.Equal("Ada Lovelace ada@example.org London owner",
            string.Join(" ", sig.SignerFirstName, sig.SignerLastName, sig.SignereMail, sig.SignerLocation, sig.Owner));
        // 1700000000 seconds after the Unix epoch in UTC; the 3600-second offset is why
        // LocalTimeStamp is exactly one hour later.
        Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), sig.UTCTimeStamp);
        Assert.Equal(sig.UTCTimeStamp.AddHours(1), sig.LocalTimeStamp);
        Assert.False(sig.IsEncrypted);
        Assert.Equal(StrokeBytes(), sig.RawDataBytes);
        // NoOfStrokes is still 0 after parsing and becomes 2 only once GetSignatureImage has
        // walked the stroke data, so rendering sets the count, not the constructor.
        Assert.Equal(0, sig.NoOfStrokes);

        // The 200 and 100 passed here come back as the bitmap size, whatever the blob's own width
        // and height.
        Bitmap bmp = sig.GetSignatureImage(sig.RawDataBytes, Color.Black, Color.White, 200, 100, false, false, false, 0);
        Assert.Equal(new Size(200, 100), bmp.Size);
        Assert.Equal(2, sig.NoOfStrokes);
        // The corner pixel keeps the background colour while at least one other pixel is dark,
        // which shows the black strokes were drawn on white.
        Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
        Assert.Contains(true, Dark(bmp));
    }

    static bool[] Dark(Bitmap bmp)
    {
        // Pixel i maps to column i % Width and row i / Width, so a 200x100 bitmap gives 20000
        // flags in row order; a brightness under 0.5 counts as dark, which black meets and white
        // does not.
        bool[] dark = new bool[bmp.Width * bmp.Height];
        for (int i = 0; i < dark.Length; i++)
        {
            dark[i] = bmp.GetPixel(i % bmp.Width, i / bmp.Width).GetBrightness() < 0.5;
        }
        return dark;
    }

    [Fact]
    public void GetSignatureImage_StrokeCountPastTheData_ReturnsNull()
    {
        SignatureData sig = new SignatureData(SignatureBlob());
        byte[] raw = StrokeBytes();
        // The first Int32 is the stroke count; setting its low byte to 99 claims 99 strokes where
        // only two are present, and rendering must then yield null instead of an exception.
        raw[0] = 99;

        Assert.Null(sig.GetSignatureImage(raw, Color.Black, Color.White, 200, 100, false, false, false, 0));
    }

    [Fact]
    public void SaveAsSIGFile_WritesPointsAndStrokeStarts()
    {
        string path = Path.GetTempFileName();

        Assert.True(new SignatureData(SignatureBlob()).SaveAsSIGFile(StrokeBytes(), path));
        // Traced from the two strokes: 4 points in total, 2 strokes, one X Y line per point, then
        // the index of each stroke's first point, 0 and 3.
        Assert.Equal(new[] { "4", "2", "10 10", "60 40", "110 10", "30 30", "0", "3" }, File.ReadAllLines(path));
    }

    [Fact]
    public void SaveAsSIGPFile_AddsPressureAndDeviceLines()
    {
        string path = Path.GetTempFileName();

        Assert.True(new SignatureData(SignatureBlob()).SaveAsSIGPFile(StrokeBytes(), path, "pad", "model 1", "SN42"));
        // Same layout as the SIG file with pressure as a third number on each point line, followed
        // by the three device strings in the order they were passed.
        Assert.Equal(new[] { "4", "2", "10 10 5", "60 40 6", "110 10 7", "30 30 8", "0", "3", "pad", "model 1", "SN42" },
            File.ReadAllLines(path));
    }

    [Fact]
    public void RebuildSigBlob_KeepsHeaderAndStoresKeyIVAndData()
    {
        byte[] blob = SignatureBlob();
        byte[] keyIV = { 1, 2, 3 };
        byte[] data = { 9, 8, 7, 6 };

        // RebuildSigBlob gets the new data, the original blob for its header fields and the key
        // material; parsing the result gives IsEncrypted true, the same KeyIV and data, and the
        // original signer fields.
        SignatureData rebuilt = new SignatureData(new SignatureData(blob).RebuildSigBlob(data, blob, keyIV));

        Assert.True(rebuilt.IsEncrypted);
        Assert.Equal(keyIV, rebuilt.KeyIV);
        Assert.Equal(data, rebuilt.RawDataBytes);
        Assert.Equal("London", rebuilt.SignerLocation);
    }

    [Fact]
    public void GetSignatureImageData_ReturnsPngOfTheRequestedSize()
    {
        // The PNG comes back as base64, so it is decoded before Image.FromStream; its size must
        // match the 120 and 60 requested, not the blob's 200x100.
        string png = new SigGenerate().GetSignatureImageData(SignatureBlob(), Color.Blue, Color.White, 120, 60, true, false, false, 0);

        using (Image image = Image.FromStream(new MemoryStream(Convert.FromBase64String(png))))
        {
            Assert.Equal(new Size(120, 60), image.Size);
        }
    }

    // A blob that does not parse gives no image: null, not an exception.
    [Fact]
    public void GetSignatureImageData_NotASignatureBlob_ReturnsNull()
    {
        Assert.Null(new SigGenerate().GetSignatureImageData(new byte[] { 1, 2, 3 }, Color.Blue, Color.White, 120, 60, true, false, false, 0));
    }

    [Fact]
    public void GetEncryptedSignBlob_PrivateKeyHolderRecoversTheStrokes()
    {
        // The signer fields stay readable in the encrypted blob, while KeyIV holds the
        // RSA-encrypted key material and RawDataBytes the AES ciphertext of the stroke bytes.
        SignatureData sig = new SignatureData(Convert.FromBase64String(new SigGenerate().GetEncryptedSignBlob(SignatureBlob())));
        RSACryptoServiceProvider privateKey =
            (RSACryptoServiceProvider)new X509Certificate2(TestData.File("CertFile.pfx"), "sigutil").PrivateKey;
        // The second argument true selects OAEP padding; the decrypted material holds a 32-byte
        // AES key followed by a 16-byte IV.
        byte[] keyIV = privateKey.Decrypt(sig.KeyIV, true);
        Aes aes = Aes.Create();
        aes.Key = SubArray(keyIV, 0, 32);
        aes.IV = SubArray(keyIV, 32, 16);

        Assert.True(sig.IsEncrypted);
        Assert.Equal("Ada", sig.SignerFirstName);
        Assert.Equal(StrokeBytes(), aes.CreateDecryptor().TransformFinalBlock(sig.RawDataBytes, 0, sig.RawDataBytes.Length));
    }

    /// <summary>
    /// Copies length bytes from start into a new array; Buffer.BlockCopy throws if the range runs
    /// past the end of the source.
    /// </summary>
    static byte[] SubArray(byte[] bytes, int start, int length)
    {
        byte[] part = new byte[length];
        Buffer.BlockCopy(bytes, start, part, 0, length);
        return part;
    }

    [Fact]
    public void GetpDocGUID_StaysTheSameForTheUser()
    {
        // Two separate SigGenerate instances must return the same GUID string, so the value does
        // not depend on the instance.
        string first = new SigGenerate().GetpDocGUID();

        Assert.True(Guid.TryParse(first, out _));
        Assert.Equal(first, new SigGenerate().GetpDocGUID());
    }

    /// <summary>
    /// Encrypts the XML with TripleDES in ECB mode with PKCS7 padding, keyed by the 16-byte MD5
    /// hash of the UTF-8 key string. It writes the result as base64 to a new temporary file and
    /// returns its path. ECB takes no IV, so the key string alone decrypts it.
    /// </summary>
    static string EncryptConfig(string xml, string key)
    {
        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
        tdes.Key = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(key));
        tdes.Mode = CipherMode.ECB;
        tdes.Padding = PaddingMode.PKCS7;
        byte[] plain = Encoding.UTF8.GetBytes(xml);
        string path = Path.GetTempFileName();
        File.WriteAllText(path, Convert.ToBase64String(tdes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)));
        return path;
    }

    [Fact]
    public void ReadConfigInfo_DecryptsAndParsesTheConfiguration()
    {
        string path = EncryptConfig("<ixsaLiaSDKConfig><TabletDisplays><Tablet><Vid>0x056A</Vid><Pid>0x0304;0x0307</Pid>"
            + "<Name>Pen display</Name></Tablet></TabletDisplays><DeviceSequence><LicenseRequired>False</LicenseRequired>"
            + "<EvrinexRemote>true</EvrinexRemote><SupportedDevices>pad;tablet</SupportedDevices></DeviceSequence></ixsaLiaSDKConfig>",
            "test key");
        ReadConfig config = new ReadConfig();

        Assert.True(config.ReadConfigInfo(path, "test key"));
        // Each Tablet element becomes one row of Vid, Pid and Name, and the semicolon-separated
        // Pid list stays one string. SupportedDevices, by contrast, is split on semicolons into
        // separate entries, and the text False parses as false.
        Assert.Equal(new[,] { { "0x056A", "0x0304;0x0307", "Pen display" } }, config.TabletDisplays);
        Assert.False(config.LicenseRequired);
        Assert.True(config.EvrinexRemote);
        Assert.Equal(new[] { "pad", "tablet" }, config.SupportedDevices);
    }

    [Fact]
    public void ReadConfigInfo_WrongKey_FailsWithMessage()
    {
        ReadConfig config = new ReadConfig();

        // A different key string gives a different MD5 key, so reading fails; ReadConfigInfo then
        // returns false and leaves a non-empty ErrorMessage instead of throwing.
        Assert.False(config.ReadConfigInfo(EncryptConfig("<ixsaLiaSDKConfig />", "test key"), "other key"));
        Assert.NotEmpty(config.ErrorMessage);
    }

    [Fact]
    public void GetTDMonitorNumber_NoTabletSettings_IsMonitor1()
    {
        // Without any tablet settings, the monitor number falls back to 1.
        Assert.Equal(1, new PenDisplay().GetTDMonitorNumber());
    }

    [Fact]
    public void IsPenDisplayConnected_NoPenDisplay_IsFalse()
    {
        // Given the same tablet table that the config test produces, the check reports false when
        // no matching display is attached.
        Assert.False(new PenDisplay().IsPenDisplayConnected(new[,] { { "0x056A", "0x0304;0x0307", "Pen display" } }));
    }
}
