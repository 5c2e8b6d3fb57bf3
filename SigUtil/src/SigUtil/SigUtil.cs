/*
 * Parses a length-prefixed binary signature blob into signer details, timestamps and stroke data,
 * then renders the strokes to a bitmap, rebuilds the blob around new key and data bytes, or writes
 * the strokes out as text point files. The SignatureData constructor reads the header with
 * BitMapper, whose read methods advance one shared byte index through the array, and keeps the
 * stroke section as RawDataBytes. GetSignatureImage, SaveAsSIGFile and SaveAsSIGPFile take a
 * stroke section as an argument and decode it again from its start. GetSignatureImage replaces the
 * header width, height and stroke list with values measured from the points, and uses
 * GetAppearanceFontSize and GetMaxFontSizeForText to fit optional custom text into a strip on the
 * right. Exceptions in the constructor and the public methods are caught and recorded as a message
 * instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace SigUtil
{
    #region Public Classes
    /// <summary>
    /// Holds one decoded signature. Fields set by the constructor come from the blob header, while
    /// render settings such as line width, watermark and custom text come from write-only
    /// properties and must be set before GetSignatureImage is called to take effect.
    /// </summary>
    public class SignatureData
    {
        #region Constants
        /// <summary>
        /// Font size in points that custom-text fitting starts from; GetMaxFontSizeForText also
        /// clamps any larger request down to it.
        /// </summary>
        private const float MAXFONTSIZE = 17;
        /// <summary>
        /// Smallest accepted custom-text font size: GetMaxFontSizeForText stops shrinking once the
        /// size drops below it, and GetAppearanceFontSize returns false when the fallback layout
        /// still ends under it.
        /// </summary>
        private const float MINFONTSIZE = 5;
        /// <summary>
        /// Subtracted from the custom-text field width to give the width each text line has to fit
        /// in.
        /// </summary>
        private const float XMARGIN = 2;
        /// <summary>
        /// Used by GetAppearanceFontSize both as the value of fYOrigin and as the bottom allowance
        /// in the fYOffset formula.
        /// </summary>
        private const float YMARGIN = 1;
        #endregion
        #region Member Variables

        /// <summary>
        /// Marker that IsValidStream expects as the first length-prefixed ASCII string of every
        /// blob; the stored length has to equal its length exactly before the bytes are even
        /// compared.
        /// </summary>
        private String SignatureId = "$VPAD$2.0$";

        /// <summary>
        /// _owner is decoded as ASCII, while the four signer fields below are decoded as UTF-8 and
        /// stay empty when their stored length is zero or negative.
        /// </summary>
        private string _owner = String.Empty;
        private string _sFirstName = String.Empty;
        private string _sLastName = String.Empty;
        private string _seMail = String.Empty;
        private string _sLocation = String.Empty;
        /// <summary>
        /// Image file drawn behind the strokes when set; an empty path means no watermark is drawn.
        /// </summary>
        private string _watermarkFilePath = string.Empty;

        /// <summary>
        /// Pen width in pixels used for every stroke; 3 unless LineWidth is set.
        /// </summary>
        private short _lineWidth = 3;
        /// <summary>
        /// Read from the header by the constructor, then overwritten by GetSignatureImage with the
        /// size of the padded point bounding box, so SignWidth and SignHeight change after the
        /// first render.
        /// </summary>
        private int _width;
        private int _height;
        private DateTime _utcTimeStamp;
        /// <summary>
        /// Seconds value as stored in the blob; _utcTimeStamp is derived from it and
        /// _localTimeStamp adds the stored offset to that.
        /// </summary>
        private long _signingTime;
        private int _timeOffset;
        private TimeSpan _tsOffset;
        private DateTime _localTimeStamp;
        /// <summary>
        /// One Point[] per stroke, filled by GetSignatureImage and shifted there so the padded
        /// bounding box starts at 0,0; null until that call.
        /// </summary>
        private ArrayList _lines;

        /// <summary>
        /// fYOffset is computed by GetAppearanceFontSize from fYOrigin, which that method sets to
        /// YMARGIN.
        /// </summary>
        private float fYOffset;
        private float fYOrigin;
        /// <summary>
        /// Receives the message of any exception caught by the constructor or the public methods;
        /// each new failure replaces the earlier text.
        /// </summary>
        private string _errorMessage = String.Empty;

        /// <summary>
        /// Bounds of all points from the latest GetSignatureImage call: maxWidth and minWidth hold
        /// X values, maxHeight and minHeight hold Y values.
        /// </summary>
        private int maxWidth;
        private int minWidth;
        private int maxHeight;
        private int minHeight;

        // Encryption / Decryption variables.

        private byte[] _sKeyIV;
        /// <summary>
        /// Byte position in the blob where the key-length field starts; RebuildSigBlob copies every
        /// byte before this position unchanged.
        /// </summary>
        private int _keyLengthIndex;
        /// <summary>
        /// Key length read from the blob; a positive value marks the data as encrypted and changes
        /// how the rest of the blob is read.
        /// </summary>
        private int _sKeyIVLength;
        /// <summary>
        /// Stroke section of the blob, in encrypted form when a key was present.
        /// </summary>
        private byte[] _rawDataBytes;
        private bool _bEncrypted;

        //Custom text on signature
        private bool _displayCustomText = false;
        /// <summary>
        /// Share of the image width given to custom text; GetSignatureImage clamps it into 20 to 50
        /// before use.
        /// </summary>
        private int _customTextPercent; //percent
        private string _customTextLine1 = String.Empty;
        private string _customTextLine2 = String.Empty;

        #endregion

        #region Public interface

        /// <summary>
        /// This is a Native method which is faster than the Debug.Print() and doesnt require
        /// Conditional("DEBUG") attribute
        /// </summary>
        /// <param name="message"></param>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);

        /// <summary>
        /// Reads the blob in a fixed order with one running index: the marker, four signer strings,
        /// the owner, width, height, a 64-bit signing time, a 32-bit offset in seconds, then the
        /// key section and the stroke data. Any exception, including the invalid-marker one, is
        /// caught, so the object is still created with the fields read before the failure, and the
        /// reason is kept in _errorMessage.
        /// </summary>
        public SignatureData(byte[] bits)
        {
            try
            {
                int bitIndex = 0;
                // IsValidStream moves bitIndex past the marker, so the next read starts at the
                // first-name length.
                if (!IsValidStream(bits, ref bitIndex))
                {
                    // Thrown only to reach the catch below, which turns it into the stored error
                    // message.
                    throw new Exception("Invalid signature data");
                }

                // Each signer string is a 32-bit length followed by that many bytes; a length of 0
                // or less skips the byte read and leaves the field empty.
                int iFirstNameLength = BitMapper.GetInt32(bits, ref bitIndex);
                if (iFirstNameLength > 0)
                {
                    byte[] bFirstName = BitMapper.GetBytes(bits, ref bitIndex, iFirstNameLength);
                    _sFirstName = ASCIIEncoding.UTF8.GetString(bFirstName);
                }

                int iLastNameLength = BitMapper.GetInt32(bits, ref bitIndex);
                if (iLastNameLength > 0)
                {
                    byte[] bLastName = BitMapper.GetBytes(bits, ref bitIndex, iLastNameLength);
                    _sLastName = ASCIIEncoding.UTF8.GetString(bLastName);
                }

                int iEMailLength = BitMapper.GetInt32(bits, ref bitIndex);
                if (iEMailLength > 0)
                {
                    byte[] bEMail = BitMapper.GetBytes(bits, ref bitIndex, iEMailLength);
                    _seMail = ASCIIEncoding.UTF8.GetString(bEMail);
                }

                int iLocationLength = BitMapper.GetInt32(bits, ref bitIndex);
                if (iLocationLength > 0)
                {
                    byte[] bLocation = BitMapper.GetBytes(bits, ref bitIndex, iLocationLength);
                    _sLocation = ASCIIEncoding.UTF8.GetString(bLocation);
                }

                // The owner length has no positive check here; GetBytes throws for a negative
                // length or one longer than the bytes left, which ends parsing through the catch.
                int nameLength = BitMapper.GetInt32(bits, ref bitIndex);
                byte[] nameBytes = BitMapper.GetBytes(bits, ref bitIndex, nameLength);
                _owner = ASCIIEncoding.ASCII.GetString(nameBytes, 0, nameLength);
                _width = BitMapper.GetInt32(bits, ref bitIndex);
                _height = BitMapper.GetInt32(bits, ref bitIndex);
                _signingTime = BitMapper.GetInt64(bits, ref bitIndex);
                _utcTimeStamp = Time_T2DateTime(_signingTime);
                _timeOffset = BitMapper.GetInt32(bits, ref bitIndex);
                // The offset in seconds is scaled to ticks; for example an offset of -18000 gives
                // minus 5 hours, so a UTC time of 15:00 gives a local time of 10:00.
                Int64 seconds = Convert.ToInt64(_timeOffset) * TimeSpan.TicksPerSecond;
                _tsOffset = new TimeSpan(seconds);
                _localTimeStamp = _utcTimeStamp.Add(_tsOffset);

                // The position is saved before the key length is read, because RebuildSigBlob
                // later splices new key and data bytes in at exactly this offset.
                _keyLengthIndex = bitIndex;
                _sKeyIVLength = BitMapper.GetInt32(bits, ref bitIndex);

                // With a positive key length the layout is the key bytes, a 32-bit data length,
                // and exactly that many data bytes.
                if (_sKeyIVLength > 0)
                {
                    _sKeyIV = BitMapper.GetBytes(bits, ref bitIndex, _sKeyIVLength);
                    _bEncrypted = true;

                    //Get rest of the raw bytes to get as a string
                    int iRawBytesLength = BitMapper.GetInt32(bits, ref bitIndex);
                    _rawDataBytes = BitMapper.GetBytes(bits, ref bitIndex, iRawBytesLength);
                }
                else
                {
                    // Without a key, the data length is read only to step past it; every byte from
                    // there to the end of the array becomes the stroke data.
                    _bEncrypted = false;

                    int iDataLength = BitMapper.GetInt32(bits, ref bitIndex);
                    // GetBytesForEncryption copies the tail without advancing bitIndex, and
                    // nothing is read after this.
                    _rawDataBytes = BitMapper.GetBytesForEncryption(bits, bitIndex, bits.Length - bitIndex);
                }
            }
            catch (Exception ex)
            {
                // Fields not reached before the failure keep their defaults, such as empty strings
                // and a zero timestamp.
                _errorMessage = "An exception occured during the processing of the Signature Data. Error Message is :" + ex.Message;
            }
        }


        /// <summary>
        /// SignerFirstName
        /// </summary>
        public string SignerFirstName
        {
            get { return _sFirstName; }
        }

        /// <summary>
        /// SignerLastName
        /// </summary>
        public string SignerLastName
        {
            get { return _sLastName; }
        }

        /// <summary>
        /// SignereMail
        /// </summary>
        public string SignereMail
        {
            get { return _seMail; }
        }

        /// <summary>
        /// SignerLocation
        /// </summary>
        public string SignerLocation
        {
            get { return _sLocation; }
        }

        /// <summary>
        /// Watermark file path
        /// </summary>
        public string WaterMarkFilePath
        {
            set { _watermarkFilePath = value; }
        }

        /// <summary>
        /// Line width
        /// </summary>
        public short LineWidth
        {
            set { _lineWidth = value; }
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime UTCTimeStamp
        {
            get { return _utcTimeStamp; }
        }

        /// <summary>
        /// Raw seconds value from the blob, before conversion to a UTC DateTime.
        /// </summary>
        public long SigningTime
        {
            get { return _signingTime; }
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime LocalTimeStamp
        {
            get { return _localTimeStamp; }
        }


        /// <summary>
        /// No of strokes.
        /// </summary>
        /// <value>The number of strokes, 0 until GetSignatureImage has read them.</value>
        public int NoOfStrokes
        {
            get { return _lines == null ? 0 : _lines.Count; }
        }

        /// <summary>
        /// Signature width
        /// </summary>
        public int SignWidth
        {
            get { return _width; }
        }

        /// <summary>
        /// Signature height
        /// </summary>
        public int SignHeight
        {
            get { return _height; }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public string Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// Time offset ie. UTC diff from local time
        /// </summary>
        public TimeSpan TSOffset
        {
            get { return _tsOffset; }
        }

        /// <summary>
        /// Returns True if the data is encrypted
        /// </summary>
        public bool IsEncrypted
        {
            get { return _bEncrypted; }
        }

        /// <summary>
        /// Returns the key and IV to be used for decrypting the data.
        /// </summary>
        public byte[] KeyIV
        {
            get { return _sKeyIV; }
        } 

        /// <summary>
        /// Return the raw data bytes, IN CASE OF Xs3 PLUGIN the following raw data bytes will get encrypted
        /// on server side and sent back again to plugin as encrypted bytes
        /// Pass these encrypted bytes to RebuildSigBlob() to get the signature blob back with encrypted 
        /// bits.
        /// </summary>
        public byte[] RawDataBytes
        {
            get { return _rawDataBytes; }
        }

        public bool DisplayCustomText
        {
            set { _displayCustomText = value; }
        }

        public int CustomTextPercent
        {
            set { _customTextPercent = value; }
        }

        public string CustomTextLine1
        {
            set { _customTextLine1 = value; }
        }

        public string CustomTextLine2
        {
            set { _customTextLine2 = value; }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Reads a 32-bit length and, only when it equals the length of SignatureId, that many
        /// bytes decoded as ASCII and compared exactly; bitsIndex is advanced past whatever was
        /// read even when the check fails.
        /// </summary>
        private bool IsValidStream(byte[] bits, ref int bitsIndex)
        {
            bool retVal = false;
            int signatureLength = BitMapper.GetInt32(bits, ref bitsIndex);
            if (signatureLength == SignatureId.Length)
            {
                byte[] signatureBytes = BitMapper.GetBytes(bits, ref bitsIndex, signatureLength);
                if (UTF8Encoding.ASCII.GetString(
                    signatureBytes, 0, signatureLength) == SignatureId)
                {
                    retVal = true;
                }
            }

            return retVal;
        }
        /// <summary>
        /// Multiplies seconds by 10,000,000 to get the 100-nanosecond units FromFileTimeUtc
        /// expects, adds a fixed offset, and converts the sum to a UTC DateTime.
        /// </summary>
        private DateTime Time_T2DateTime(long time_t)
        {
            Int64 fileTime = 10000000 * time_t + 116444736000000000;
            return DateTime.FromFileTimeUtc(fileTime);
        }

        /// <summary>
        /// Rejects a count that is negative or greater than the number of whole itemSize items left
        /// after bitsIndex; with 40 bytes left and 16-byte points at most 2 points pass. It runs
        /// before each array is allocated, so an impossible count throws before any allocation.
        /// </summary>
        private static int CheckCount(int count, byte[] bits, int bitsIndex, int itemSize)
        {
            if (count < 0 || count > (bits.Length - bitsIndex) / itemSize)
            {
                throw new Exception("Invalid signature data");
            }
            return count;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Decodes the stroke bytes it is given rather than the stored RawDataBytes property,
        /// normalises the points to their bounding box, and draws them scaled and centred onto a
        /// new width by height bitmap, optionally with a watermark and a custom-text strip on the
        /// right. Returns null and records the message if anything throws.
        /// </summary>
        public Bitmap GetSignatureImage(byte[] RawDataBytes, Color lncolor, Color bkcolor, int width, int height, bool bCenter, bool bTransparency, bool bMaxUpScaleFactor, float fUpScalePercent)
        {
            try
            {
                int bitsIndex = 0;
                int xOrigin = 0;
                int yOrigin = 0;
                // imageWidth keeps the full requested width so it can be restored when the custom
                // text does not fit; fieldWidth becomes the width of the text strip.
                int imageWidth, fieldWidth = 0;
                string strDisplayText = String.Empty;
                Font displayFont = null;

                imageWidth = width;

                //get back the strokes
                int strokesCount = BitMapper.GetInt32(RawDataBytes, ref bitsIndex);
                // Each stroke needs at least its 4-byte point count, so the stroke count may not
                // exceed the remaining bytes divided by 4.
                CheckCount(strokesCount, RawDataBytes, bitsIndex, sizeof(Int32));
                _lines = new ArrayList(strokesCount);
                for (int i = 0; i < strokesCount; i++)
                {
                    int pointsCount = BitMapper.GetInt32(RawDataBytes, ref bitsIndex);
                    // Each point is four 32-bit values, X, Y, pressure and unit, so 16 bytes per
                    // point; only X and Y are kept.
                    CheckCount(pointsCount, RawDataBytes, bitsIndex, sizeof(Int32) * 4);
                    Point[] points = new Point[pointsCount];
                    for (int j = 0; j < pointsCount; j++)
                    {
                        points[j].X = BitMapper.GetInt32(RawDataBytes, ref bitsIndex);
                        points[j].Y = BitMapper.GetInt32(RawDataBytes, ref bitsIndex);
                        // pressure
                        BitMapper.GetInt32(RawDataBytes, ref bitsIndex);
                        // unit
                        BitMapper.GetInt32(RawDataBytes, ref bitsIndex);

                        //for computing min and max height w/ out  borders
                        if (j == 0 && i == 0)
                        {
                            // The very first point of the first stroke seeds all four bounds;
                            // every later point can only widen them.
                            maxWidth = points[j].X;
                            minWidth = points[j].X;
                            maxHeight = points[j].Y;
                            minHeight = points[j].Y;
                        }
                        else
                        {
                            // Checking the minimum only in the else branch loses nothing, because
                            // once both bounds are seeded a value above the maximum cannot also be
                            // below the minimum.
                            if (points[j].X > maxWidth)
                            {
                                maxWidth = points[j].X;
                            }
                            else
                            {
                                if (points[j].X < minWidth)
                                {
                                    minWidth = points[j].X;
                                }
                            }

                            if (points[j].Y > maxHeight)
                            {
                                maxHeight = points[j].Y;
                            }
                            else
                            {
                                if (points[j].Y < minHeight)
                                {
                                    minHeight = points[j].Y;
                                }
                            }
                        }

                    }
                    _lines.Add(points);
                }

                // Pads the box: each minimum moves down by one only while it is above 1, and each
                // maximum always moves up by one.
                if (minHeight > 1)
                {
                    minHeight--;
                }
                if (minWidth > 1)
                {
                    minWidth--;
                }

                maxWidth = maxWidth + 1;
                maxHeight = maxHeight + 1;
                // For X from 10 to 50 this gives minWidth 9, maxWidth 51 and _width 42. With no
                // points at all the bounds keep their earlier values, 0 on a new object, which
                // gives a size of 1.
                _width = maxWidth - minWidth;
                _height = maxHeight - minHeight;


                //mapping x and y after removing borders
                foreach (Point[] p in _lines)
                {
                    if ((p != null) && (p.Length > 0))
                    {
                        for (int i = 0; i < p.Length; i++)
                        {
                            // Shifts each point so the padded box starts at 0,0, clamping any
                            // negative result to 0; the points are changed in place inside _lines.
                            xOrigin = p[i].X - minWidth;
                            yOrigin = p[i].Y - minHeight;

                            if (xOrigin < 0)
                            {
                                xOrigin = 0;
                            }
                            if (yOrigin < 0)
                            {
                                yOrigin = 0;
                            }

                            p[i].X = xOrigin;
                            p[i].Y = yOrigin;
                        }
                    }
                }

                // The bitmap always has the full requested size, even when part of its width is
                // later given to custom text.
                Bitmap pictureBox = new Bitmap(width, height);
                if(bTransparency)
                {
                    //if transparency is true
                    //then make the signature image transparent

                    pictureBox.MakeTransparent(bkcolor);
                }

                Graphics BoxGraphics = Graphics.FromImage(pictureBox);

                if (_displayCustomText)
                {
                    if (!string.IsNullOrEmpty(_customTextLine1) || !string.IsNullOrEmpty(_customTextLine2))
                    {
                        // The text share is clamped to 20 to 50 percent, and the clamped value is
                        // stored back in the field for later calls.
                        if (_customTextPercent > 50)
                        {
                            _customTextPercent = 50;
                        }
                        if (_customTextPercent < 20)
                        {
                            _customTextPercent = 20;
                        }

                        StringBuilder _display_text = new StringBuilder();

                        // Determine the size in pixels and store it in a variable sized to support fractional values

                        float fPercent = (float)decimal.Divide(_customTextPercent, 100);
                        // For a 300-pixel image at 30 percent, fieldWidth is 90 and the signature
                        // area narrows to 210, leaving the text strip from x 210 to 300.
                        float fTemp = width;
                        fTemp = fTemp * fPercent;
                        fieldWidth = Convert.ToInt32(fTemp);
                        width = width - fieldWidth;

                        string strFinalFontText = String.Empty;
                        float fFinalFontSize = 0;
                        int iNoOfLines = 0;
                        bool retVal = false;

                        // Whichever custom lines are non-empty are passed on, with an empty string
                        // in place of a missing one.
                        if ((!string.IsNullOrEmpty(_customTextLine1)) && (!string.IsNullOrEmpty(_customTextLine2)))
                        {
                            retVal = GetAppearanceFontSize(fieldWidth, height, _customTextLine1, _customTextLine2,
                                            out strFinalFontText, out fFinalFontSize, out iNoOfLines);
                        }
                        else if ((!string.IsNullOrEmpty(_customTextLine1)) && (string.IsNullOrEmpty(_customTextLine2)))
                        {
                            retVal = GetAppearanceFontSize(fieldWidth, height, _customTextLine1, String.Empty,
                                            out strFinalFontText, out fFinalFontSize, out iNoOfLines);
                        }
                        else if ((string.IsNullOrEmpty(_customTextLine1)) && (!string.IsNullOrEmpty(_customTextLine2)))
                        {
                            retVal = GetAppearanceFontSize(fieldWidth, height, String.Empty, _customTextLine2,
                                            out strFinalFontText, out fFinalFontSize, out iNoOfLines);
                        }
                        // A true result means a usable font size was found; the StringBuilder only
                        // carries the fitted text through to strDisplayText.
                        if (retVal)
                        {
                            _display_text.Remove(0, _display_text.Length);
                            _display_text.Length = 0;
                            _display_text.Append(strFinalFontText);
                            strDisplayText = _display_text.ToString();
                            displayFont = new Font(FontFamily.GenericSansSerif, fFinalFontSize);
                        }
                        else
                        {
                            // On a failed fit the signature gets the whole width back, and no text
                            // is drawn because strDisplayText stays empty.
                            width = imageWidth;
                        }
                    }
                }
          
                // Round caps make the zero-length first segment of each stroke show as a dot.
                Pen lnpen = new Pen(lncolor, _lineWidth);
                lnpen.StartCap = LineCap.Round;
                lnpen.EndCap = LineCap.Round;

                if (bTransparency)
                {
                    //if transparency is true then clear the backgraound
                    // and make the background transparent
                
                    //represents the color of the background transparent so, that it will match the existing background
                    BoxGraphics.Clear(Color.Transparent);
                }
                else
                {
                    BoxGraphics.Clear(bkcolor);
                }

                BoxGraphics.SmoothingMode = SmoothingMode.AntiAlias;

                if (!string.IsNullOrEmpty(_watermarkFilePath))
                { 
                    // A missing or unreadable file makes Image.FromFile throw, which ends the
                    // whole call with null. The image is scaled by the smaller of its width and
                    // height ratios so it fits the signature area without distortion.
                    Image im = Image.FromFile(_watermarkFilePath);
                
                    float fWidthRatio = (float)width / im.Width;
                    float fHeightRatio = (float)pictureBox.Height / im.Height;

                    float fRatio = fWidthRatio;

                    if (fWidthRatio > fHeightRatio)
                    {
                        fRatio = fHeightRatio;
                    }

                    // Shrunk to 97 percent and centred: a 200 by 100 image in a 210 by 100 area
                    // has ratios 1.05 and 1.0, so it is drawn at 194 by 97 from x 8, y 2.
                    fRatio = fRatio * (float)0.97;

                    int nWidth = Convert.ToInt32((im.Width * fRatio));
                    int nHeight = Convert.ToInt32((im.Height * fRatio));
                    int nWatermarkX = 0;
                    int nWatermarkY = 0;


                    {
                        nWatermarkX = (int)Math.Round((width - (im.Width * fRatio)) / 2);
                        nWatermarkY = (int)Math.Round((pictureBox.Height - (im.Height * fRatio)) / 2);

                        BoxGraphics.DrawImage(im, nWatermarkX, nWatermarkY, nWidth, nHeight);
                    }
                    im.Dispose();
                }


                // The signature scale is the smaller of the two ratios of drawing area to padded
                // signature size, so the whole signature fits with its aspect ratio kept.
                float fWidthRatioForSignature = (float)width / (_width);
                float fHeightRatioForSignature = (float)pictureBox.Height / (_height);

                float fSignatureRatio = fWidthRatioForSignature;

                if (fWidthRatioForSignature > fHeightRatioForSignature)
                {
                    fSignatureRatio = fHeightRatioForSignature;
                }

                // Enlargement is limited only when bMaxUpScaleFactor is set: the ratio is
                // multiplied by fUpScalePercent/100 capped at 1, a percent of 0 means no
                // enlargement, and the result is never below 1. For a ratio of 3, 50 percent gives
                // 1.5 while 20 percent gives 0.6, raised to 1.
                if (fSignatureRatio > 1)
                {
                    if (bMaxUpScaleFactor)
                    {
                        float fTempUpScale = fUpScalePercent;
                        fTempUpScale = fTempUpScale / 100;
                        if (fTempUpScale == 0)
                        {
                            fSignatureRatio = 1;    // 100%
                        }
                        else
                        {
                            if (fTempUpScale > 1)
                            {
                                fTempUpScale = 1;   // 100%
                            }

                            fSignatureRatio = fSignatureRatio * fTempUpScale;
                        }

                        if (fSignatureRatio < 1)
                        {
                            fSignatureRatio = 1;    // 100%
                        }
                    }
                }

                // The 3 percent margin applies after any enlargement limit, then the scaled
                // signature is centred; for width 210, _width 42 and a ratio of 5 the scale is
                // 4.85, the drawn width 203.7 and xOrigin round(3.15) = 3.
                fSignatureRatio = fSignatureRatio * (float)0.97;

                xOrigin = (int)Math.Round((width - (_width * fSignatureRatio)) / 2);
                yOrigin = (int)Math.Round((pictureBox.Height - (_height * fSignatureRatio)) / 2);

                foreach (Point[] p in _lines)
                {
                    // Strokes with a single point are skipped; only strokes of two or more points
                    // are drawn.
                    if ((p != null) && (p.Length > 1))
                    {
                        double xSqueezed = 0;
                        double ySqueezed = 0;
                        int xSqueezedI = 0;
                        int ySqueezedI = 0;
                        long lastX = 0;
                        long lastY = 0;

                        for (int i = 0; i < p.Length; i++)
                        {
                            // Scaled coordinates are rounded half away from zero before the
                            // centring offset is added.
                            xSqueezed = p[i].X * fSignatureRatio;
                            ySqueezed = p[i].Y * fSignatureRatio;

                            if (xSqueezed >= 0)
                                xSqueezedI = (int)(xSqueezed + 0.5);	// 13 is represented as 12.9999999 or 13.0000001.  If unrounded,
                            else
                                xSqueezedI = (int)(xSqueezed - 0.5);	// values go up or down by 1.  We want 13 to always be 13 (not 12, nor 14!).

                            if (ySqueezed >= 0)
                                ySqueezedI = (int)(ySqueezed + 0.5);	// 13 is represented as 12.9999999 or 13.0000001.  If unrounded,
                            else
                                ySqueezedI = (int)(ySqueezed - 0.5);	// values go up or down by 1.  We want 13 to always be 13 (not 12, nor 14!).

                            // shift the signature to the center after it has been squeezed.

                            xSqueezedI += xOrigin;
                            ySqueezedI += yOrigin;


                            // lastX of 0 stands for no previous point: the first point of a stroke
                            // is drawn as a zero-length line, and each later point is joined to
                            // the one before it.
                            if (lastX == 0)
                            {
                                BoxGraphics.DrawLine(lnpen, xSqueezedI, ySqueezedI, xSqueezedI, ySqueezedI);
                                lastX = xSqueezedI;
                                lastY = ySqueezedI;
                            }
                            else
                            {
                                BoxGraphics.DrawLine(lnpen, lastX, lastY, xSqueezedI, ySqueezedI);
                                lastX = xSqueezedI;
                                lastY = ySqueezedI;
                            }

                        }
                    }
                }

                // The text goes into the strip to the right of the signature area, whose left edge
                // is the reduced width.
                if (_displayCustomText && !string.IsNullOrEmpty(strDisplayText))
                {
                    RectangleF textRect = new RectangleF(width, 0, fieldWidth, height);
                    BoxGraphics.DrawString(strDisplayText, displayFont, Brushes.Black, textRect);
                }

                // Graphics, pen and font are disposed here; the returned bitmap is left for the
                // caller to dispose.
                BoxGraphics.Dispose();
                lnpen.Dispose();
                if (displayFont != null)
                {
                    displayFont.Dispose();
                }
                return pictureBox;
            }
            catch (Exception ex)
            {
                _errorMessage = "An exception occured during the processing of generating a signature image. Error Message is :" + ex.Message;
                return null;
            }
        }


        /// <summary>
        /// This function calculates the font size which can be displayed
        /// in the given field width.
        /// </summary>
        /// <param name="iFieldWidth">Width of the field</param>
        /// <param name="iFieldHeight">Height of the field</param>
        /// <param name="strFirstText">Stetement 1</param>
        /// <param name="strSecondText">Statement2</param>
        /// <param name="strFinal">Fianl Output Text</param>
        /// <param name="fFinalFontSize">Final Text size</param>
        /// <param name="iNoOfLines">No. of lines to display the text</param>
        /// <returns>true if a font size not below the minimum fits, else false</returns>
        private bool GetAppearanceFontSize(float iFieldWidth, float iFieldHeight,
            string strFirstText, string strSecondText,
            out string strFinal, out float fFinalFontSize, out int iNoOfLines)
        {
            // True means a font of at least MINFONTSIZE fits. This is the value
            // the method returns.
            bool fontFits = true;

            // Fits up to two texts into the field, each split into at most two lines by
            // GetMaxFontSizeForText, giving four line slots: fLine1 and fLine2 for the first text,
            // sLine1 and sLine2 for the second. iNumOfStrings counts the non-empty slots and
            // divides the field height.
            int iNumOfStrings = 4;

            // Every fit starts from MAXFONTSIZE and only ever shrinks from there.
            fFinalFontSize = MAXFONTSIZE;

            float m_fAvailableWidth = 0;
            float m_fAvailableHeight = 0;

            // Set this variable to the max width available in the bounding field.
            // Make sure that the XMARGIN is taken care of.
            m_fAvailableWidth = iFieldWidth - XMARGIN;

            // Set this variable to the max height available in the bounding field.
            m_fAvailableHeight = iFieldHeight;

            // fYOrigin is set here and later multiplies into fYOffset.
            fYOrigin = YMARGIN;

            string fLine1 = "";
            string fLine2 = "";
            string sLine1 = "";
            string sLine2 = "";

            if (strFirstText.Length > 0)
            {
                // With both texts present they share one font size: the first is fitted, the
                // second is tried at that size, and if it needed a smaller one the first is
                // refitted at the second's size. For example 17 for the first and 14 for the
                // second ends with both at 14 or below.
                if (strSecondText.Length > 0)
                {
                    // Get the initial estimate regarding the size of the fonts.
                    fFinalFontSize = GetMaxFontSizeForText(strFirstText, fFinalFontSize, m_fAvailableWidth, out fLine1, out fLine2);

                    float fFontSizeOne = 0;

                    // We got the size of font required to fit the first string.  See if we can fit the second
                    // string with an equal or larger font
                    fFontSizeOne = GetMaxFontSizeForText(strSecondText, fFinalFontSize, m_fAvailableWidth, out sLine1, out sLine2);

                    if (fFontSizeOne < fFinalFontSize)
                    {
                        // The second string is bigger than the first string.  We need to find the biggest font
                        // for the first string which is equal to or smaller than the second string.
                        fFinalFontSize = GetMaxFontSizeForText(strFirstText, fFontSizeOne, m_fAvailableWidth, out fLine1, out fLine2);
                    }

                    // Counts the non-empty line slots out of four.
                    iNumOfStrings = 4;
                    if (sLine2.Length == 0)
                    {
                        iNumOfStrings--;
                    }
                    if (sLine1.Length == 0)
                    {
                        iNumOfStrings--;
                    }
                    if (fLine2.Length == 0)
                    {
                        iNumOfStrings--;
                    }
                    if (fLine1.Length == 0)
                    {
                        iNumOfStrings--;
                    }

                    // The size is also capped by height, as field height minus 1 divided by the
                    // line count; a 60-pixel field with 4 lines allows 14.75, so a size of 17 is
                    // refitted from 14.75 for the second text and then the first.
                    if (fFinalFontSize > ((iFieldHeight - 1) / iNumOfStrings))	// we have to subtract one, if we make
                    {	// the height the display needs right on the edge, i table finds 1/2 the size we need for display! ;-( 
                        fFinalFontSize = GetMaxFontSizeForText(strSecondText, ((iFieldHeight - 1) / iNumOfStrings), m_fAvailableWidth, out sLine1, out sLine2);
                        fFinalFontSize = GetMaxFontSizeForText(strFirstText, fFinalFontSize, m_fAvailableWidth, out fLine1, out fLine2);
                    }

                    // If there is not available height for the text do not
                    // return this control back for possible lock down.
                    if (fFinalFontSize < MINFONTSIZE)
                    {
                        // If the shared size fell under MINFONTSIZE the second text is dropped and
                        // the first is refitted alone against the height divided by its own line
                        // count; only if that also ends under the minimum does the method return
                        // false.
                        sLine2 = "";
                        sLine1 = "";
                        iNumOfStrings = 2;
                        if (fLine2.Length == 0)
                        {
                            iNumOfStrings--;
                        }
                        if (fLine1.Length == 0)
                        {
                            iNumOfStrings--;
                        }
                        fFinalFontSize = GetMaxFontSizeForText(strFirstText, ((iFieldHeight - 1) / iNumOfStrings), m_fAvailableWidth, out fLine1, out fLine2);

                        if (fFinalFontSize < MINFONTSIZE)
                        {
                            fontFits = false;
                        }
                    }
                }
                else	// second string is empty.
                {
                    // With only one text present its fitted size is used as is, and fontFits stays
                    // true whatever size results.
                    fFinalFontSize = GetMaxFontSizeForText(strFirstText, fFinalFontSize, m_fAvailableWidth, out fLine1, out fLine2);
                }
            }
            else    // First string is empty.
            {
                fFinalFontSize = GetMaxFontSizeForText(strSecondText, fFinalFontSize, m_fAvailableWidth, out fLine1, out fLine2);
            }

            // If we were able to find a font that fits the field then
            // advance the vertical placement of the first line of the text.
            if (fontFits == true)
            {
                // When the first text sits on one line, the second text's lines move up one slot
                // so the output has no gap.
                if (fLine2.Length == 0)
                {
                    fLine2 = sLine1;
                    sLine1 = sLine2;
                    sLine2 = "";
                }

                // Recount after the shift, since slots may have moved.
                iNumOfStrings = 4;
                if (sLine2.Length == 0)
                {
                    iNumOfStrings--;
                }
                if (sLine1.Length == 0)
                {
                    iNumOfStrings--;
                }
                if (fLine2.Length == 0)
                {
                    iNumOfStrings--;
                }
                if (fLine1.Length == 0)
                {
                    iNumOfStrings--;
                }

                // fYOffset is the space left below the text block, scaled by fYOrigin: for a
                // 60-pixel field, size 12 and 3 lines it is 1 × (60 − (36 + 1)) = 23.
                fYOffset = fYOrigin * (iFieldHeight - ((fFinalFontSize * iNumOfStrings) + YMARGIN));
            }

            string strFinalText = string.Empty;

            // Slots are joined with Environment.NewLine up to the first empty one after fLine1;
            // 'Approved' and 'by' with empty second-text slots give two lines.
            if (fLine2.Length== 0) 
            {
                strFinalText = fLine1;
            }
            else if (sLine1.Length == 0) 
            {
                strFinalText = fLine1 + Environment.NewLine + fLine2;
            }
            else if (sLine2.Length == 0) 
            {
                strFinalText = fLine1 + Environment.NewLine + fLine2 + Environment.NewLine + sLine1;
            }
            else 
            {
                strFinalText = fLine1 + Environment.NewLine + fLine2 + Environment.NewLine + sLine1 + Environment.NewLine + sLine2;
            }

            strFinal = strFinalText;
            // iNoOfLines is the slot count from the last counting step that ran.
            iNoOfLines = iNumOfStrings;

            return fontFits;
        }
        
        /// <summary>
        /// Find the maximum font size which will fit in the given text field.
        /// Get the two parts of the text after it has been split into two parts.
        /// We return the font size, even if it is too small to fit in the text field.
        /// </summary>
        /// <param name="strText"></param>
        /// <param name="fontSize"></param>
        /// <param name="iAvailableWidth"></param>
        /// <param name="strLine1"></param>
        /// <param name="strLine2"></param>
        /// <returns></returns>
        private float GetMaxFontSizeForText(String strText, float fontSize, float iAvailableWidth, out string strLine1, out string strLine2)
        {
            // Both outputs start empty, so an empty or null text returns size 0 with two empty
            // lines.
            strLine1 = "";
            strLine2 = "";

            if (string.IsNullOrEmpty(strText))
            {
                return 0;
            }

            bool m_bDone = false;

            String m_strLineOne = "";
            String m_strLineTwo = "";

            // Clamp the font size to the maximum acceptable size.
            if (fontSize > MAXFONTSIZE)
                fontSize = MAXFONTSIZE;

            m_strLineOne = strText;

            // Assume that the text will fit on one line.
            // If not we will modify this variable later.
            m_strLineTwo = "";
            m_bDone = false;

            // Start with the given font and size down.
            do
            {
                // Each pass restarts from the whole text at the current size: it is measured, and
                // if wider than the available width it is split once at its last blank into two
                // lines. If either line is still too wide, the size drops by one and the pass
                // repeats; the loop ends when a pass fits or the size falls under MINFONTSIZE.
                m_strLineOne = strText;

                // Assume that the text will fit on one line.
                // If not we will modify this variable later.
                m_strLineTwo = "";
                m_bDone = false;

                // TextRenderer.MeasureText reports whole-pixel sizes for the text drawn with this
                // font.
                Font f2 = new Font(FontFamily.GenericSansSerif, fontSize);
                Size contentSize = TextRenderer.MeasureText(m_strLineOne, f2);
                bool bSecondSegmentFound = false;
                while (contentSize.Width > iAvailableWidth)
                {
                    // Needs to be split.
                    if (bSecondSegmentFound == false)
                    {
                        int i;
                        // Now we search from the end of the search for a blank.  Anything before the blank
                        // is left on the first line.  Everything after the blank becomes a part of the 2nd line.
                        i = m_strLineOne.LastIndexOf(" ");

                        // A text with no blank moves entirely to the second line, but it is
                        // measured with the same font, so if it was too wide on line one it is too
                        // wide on line two and the size shrinks; such text ends on one line once
                        // it fits.
                        if (i == -1)	// There are NO blanks, not a single one.  Put the entire thing on the line.
                        {
                            m_strLineTwo = m_strLineOne;
                            m_strLineOne = "";
                        }
                        else
                        {
                            // Example: 'Approved by' too wide at 17 becomes 'Approved' and 'by';
                            // if both fit, the size stays 17 and the loop ends.
                            m_strLineTwo = m_strLineOne.Substring(i + 1);
                            m_strLineOne = m_strLineOne.Substring(0, i);
                            bSecondSegmentFound = true;
                        }
                    }

                    // See if it fits now.
                    contentSize = TextRenderer.MeasureText(m_strLineOne, f2);

                    if ((TextRenderer.MeasureText(m_strLineTwo, f2).Width > iAvailableWidth) || (contentSize.Width > iAvailableWidth))
                    {
                        // m_bDone set to true here means retry at the smaller size. A starting
                        // size such as 14.75 steps down by whole points to 13.75, 12.75 and so on.
                        fontSize--;
                        m_bDone = true;
                        break;
                    }
                }
                f2.Dispose();
            } while ((fontSize >= MINFONTSIZE) && (m_bDone != false));

            strLine1 = m_strLineOne;
            strLine2 = m_strLineTwo;

            // The lines returned are those from the last pass, at the size that pass ended with.
            return fontSize;
        }


        /// <summary>
        /// Draws 'Demo Only' in red, centred, onto the bitmap passed in and returns that same
        /// bitmap, so the caller's image is changed in place.
        /// </summary>
        private Bitmap GetEvalVersionSignatureImage(Bitmap _signatureImage)
        {
            Graphics myGraphics = Graphics.FromImage(_signatureImage);
            Font sampleFont = new Font("tahoma", 40);
            SizeF textBoundd = myGraphics.MeasureString("Demo Only", sampleFont);

            // Both divisions are between integers, so each scale is a whole number: a 1000 by 1200
            // image gives 2 and 2 and a font of 80, while any side under 500 pixels gives 0.
            float floatScaleHeight = (_signatureImage.Height / 500);
            float floatScaleWidth = (_signatureImage.Width / 500);
            float floatFontSize = 40;
            float floatScale;

            if (floatScaleHeight < floatScaleWidth)
            {
                floatScale = floatScaleHeight;
            }
            else
            {
                floatScale = floatScaleWidth;
            }

            // With a zero scale the font shrinks one point at a time from 39 until the text fits
            // the bitmap in both directions, then drops one more point if it is at least 2.
            if (floatScale <= 0)
            {
                do
                {
                    floatFontSize = floatFontSize - 1;
                    sampleFont = new Font("tahoma", floatFontSize);                    
                    textBoundd = myGraphics.MeasureString("Demo Only", sampleFont);
                }
                while (textBoundd.Width > _signatureImage.Width || textBoundd.Height > _signatureImage.Height);


                if (floatFontSize >= 2)
                {
                    floatFontSize = floatFontSize - 1;
                }

                sampleFont = new Font("tahoma", floatFontSize);
            }
            else
            {
                sampleFont = new Font("tahoma", floatFontSize * floatScale);
            }

            // Measured again with the final font so the text can be centred.
            textBoundd = myGraphics.MeasureString("Demo Only", sampleFont);
            myGraphics.DrawString("Demo Only", sampleFont, new SolidBrush(Color.Red),
                (_signatureImage.Width - textBoundd.Width) / 2,
                (_signatureImage.Height - textBoundd.Height) / 2);

            myGraphics.Dispose();

            return _signatureImage;
        }

        #region SigBlob Rebuild using Raw Bytes

        /// <summary>
        /// This function rebuilds the sigBlob using the encrypted bytes.
        /// </summary>
        /// <param name="EncryptedRawBytes">Encrypted Raw bytes</param>
        /// <param name="SquiggleBytes">Original signature blob</param>
        /// <param name="sKeyIV">Key and IV</param>
        /// <returns>sigBlob</returns>
        public byte[] RebuildSigBlob(byte[] EncryptedRawBytes, byte[] SquiggleBytes, byte[] sKeyIV)
        {
            try
            {
                // The new blob is the given bytes up to _keyLengthIndex, then the key length, the
                // key, the data length and the data; a 100-byte header, 32-byte key and 200 data
                // bytes give 100 + 8 + 32 + 200 = 340 bytes. _keyLengthIndex comes from the
                // constructor, so SquiggleBytes has to share this object's header layout.
                byte[] newSigBlob =
                      new byte[_keyLengthIndex + (sizeof(Int32) * 2) + sKeyIV.Length + EncryptedRawBytes.Length];

                int iCopiedLength = _keyLengthIndex;

                //Copy first iCopiedLength bytes
                Buffer.BlockCopy(SquiggleBytes, 0, newSigBlob, 0, iCopiedLength);

                //Copy the length
                Buffer.BlockCopy(BitConverter.GetBytes(sKeyIV.Length), 0, newSigBlob, iCopiedLength, sizeof(Int32));
                // Lengths are written with BitConverter, in the same machine byte order that
                // GetInt32 reads back.
                iCopiedLength += sizeof(Int32);

                //Copy the SKeyIV
                Buffer.BlockCopy(sKeyIV, 0, newSigBlob, iCopiedLength, sKeyIV.Length);
                iCopiedLength += sKeyIV.Length;

                //copy the data length
                Buffer.BlockCopy(BitConverter.GetBytes(EncryptedRawBytes.Length), 0, newSigBlob, iCopiedLength, sizeof(Int32));
                iCopiedLength += sizeof(Int32);

                //Copy the data
                Buffer.BlockCopy(EncryptedRawBytes, 0, newSigBlob, iCopiedLength, EncryptedRawBytes.Length);

                return newSigBlob;
            }
            catch (Exception ex)
            {
                _errorMessage = "An exception occured during the rebuilding of the Signature Blob. Error Message is :" + ex.Message;
                return null;
            }
        }

        #endregion //SigBlob Rebuild using Raw Bytes

        /// <summary>
        /// Writes the strokes as a text file: total point count, stroke count, one 'X Y' line per
        /// point in stroke order, then the index of each stroke's first point.
        /// </summary>
        public bool SaveAsSIGFile(byte[] RawDataBytes, string strSIGFilePath)
        {
            // Save this sig blob as a SIG file.
            // overwrite any and all earlier data with same file name.

            try
            {
                int totalPoints = 0;
                int strokeStart = 0;
                int bitsIndex3 = 0;
                int bitsIndex4 = 0;

                int iStrokes = 0; // Strokes here are same as lines
                bitsIndex4 = 0;

                // The first pass only checks counts with CheckCount and builds the total and
                // stroke starts, before any file is created, so a bad count fails without touching
                // the file.
                iStrokes = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                CheckCount(iStrokes, RawDataBytes, bitsIndex4, sizeof(Int32));

                ArrayList endOfStrokes = new ArrayList(iStrokes);

                // Built from an empty list, so strokeStarts starts empty and holds one entry per
                // stroke after the loop.
                ArrayList strokeStarts = new ArrayList(endOfStrokes);

                //get back the strokes
                int strokesCount = iStrokes;

                for (int i = 0; i < strokesCount; i++)
                {
                    int pointsCount = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                    CheckCount(pointsCount, RawDataBytes, bitsIndex4, sizeof(Int32) * 4);
                    Point[] points = new Point[pointsCount];

                    // Each stroke's starting point index is written at the end of the file.
                    totalPoints = totalPoints + pointsCount;
                    // Starts are running sums: point counts 3, 5 and 2 give starts 0, 3 and 8 and
                    // a total of 10.
                    strokeStarts.Add(strokeStart);
                    strokeStart = strokeStart + pointsCount;

                    for (int j = 0; j < pointsCount; j++)
                    {
                        points[j].X = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                        points[j].Y = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                        // pressure
                        BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                        // unit
                        BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                    }
                }

                using (StreamWriter sw = File.CreateText(strSIGFilePath))
                {
                    sw.WriteLine(totalPoints.ToString());
                    sw.WriteLine(iStrokes.ToString());

                    // The second pass starts at byte 4 to skip the stroke count; its counts were
                    // already checked by the first pass over the same bytes.
                    bitsIndex3 = 4;

                    for (int i = 0; i < iStrokes; i++)
                    {
                        int pointsCount = BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);
                        Point[] points = new Point[pointsCount];
                        for (int j = 0; j < pointsCount; j++)
                        {
                            points[j].X = BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);
                            points[j].Y = BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);
                            // pressure
                            BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);
                            // unit
                            BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);

                            // Pressure and unit are read only to step past them; each point line
                            // holds X and Y separated by one space.
                            sw.WriteLine(points[j].X.ToString() + " " + points[j].Y.ToString());
                        }
                    }

                    for (int i = 0; i < strokeStarts.Count; i++)
                    {
                        sw.WriteLine(strokeStarts[i].ToString());
                    }
                    sw.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                _errorMessage = "An exception occured during the rebuilding of the Signature Blob. Error Message is :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same layout as SaveAsSIGFile, with pen pressure as a third value on each point line and
        /// three device lines appended at the end.
        /// </summary>
        public bool SaveAsSIGPFile(byte[] RawDataBytes, string strSIGPFilePath, string strDeviceType, string strDeviceModelNumber, string strDeviceSerialNumber)
        {
            // Save this sig blob as a SIGP file.
            // overwrite any and all earlier data with same file name.

            try
            {
                int totalPoints = 0;
                int strokeStart = 0;
                int bitsIndex3 = 0;
                int bitsIndex4 = 0;
                // penpressure is read in both passes but written only in the second.
                int penpressure;

                int iStrokes = 0; // Strokes here are same as lines
                bitsIndex4 = 0;

                iStrokes = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                CheckCount(iStrokes, RawDataBytes, bitsIndex4, sizeof(Int32));

                ArrayList endOfStrokes = new ArrayList(iStrokes);

                ArrayList strokeStarts = new ArrayList(endOfStrokes);

                //get back the strokes
                int strokesCount = iStrokes;

                for (int i = 0; i < strokesCount; i++)
                {
                    int pointsCount = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                    CheckCount(pointsCount, RawDataBytes, bitsIndex4, sizeof(Int32) * 4);
                    Point[] points = new Point[pointsCount];

                    totalPoints = totalPoints + pointsCount;
                    strokeStarts.Add(strokeStart);
                    strokeStart = strokeStart + pointsCount;

                    for (int j = 0; j < pointsCount; j++)
                    {
                        points[j].X = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                        points[j].Y = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);

                        // pressure
                        penpressure = BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);

                        // unit
                        BitMapper.GetInt32(RawDataBytes, ref bitsIndex4);
                    }
                }

                using (StreamWriter sw = File.CreateText(strSIGPFilePath))
                {
                    sw.WriteLine(totalPoints.ToString());
                    sw.WriteLine(iStrokes.ToString());

                    bitsIndex3 = 4;

                    for (int i = 0; i < iStrokes; i++)
                    {
                        int pointsCount = BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);
                        Point[] points = new Point[pointsCount];
                        for (int j = 0; j < pointsCount; j++)
                        {
                            points[j].X = BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);
                            points[j].Y = BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);
                            // pressure
                            penpressure = BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);

                            // unit
                            BitMapper.GetInt32(RawDataBytes, ref bitsIndex3);

                            sw.WriteLine(points[j].X.ToString() + " " + points[j].Y.ToString() + " " + penpressure.ToString());
                        }
                    }

                    for (int i = 0; i < strokeStarts.Count; i++)
                    {
                        sw.WriteLine(strokeStarts[i].ToString());
                    }

                    // Device strings are written as given, after the stroke start indices.
                    sw.WriteLine(strDeviceType);
                    sw.WriteLine(strDeviceModelNumber);
                    sw.WriteLine(strDeviceSerialNumber);

                    sw.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                _errorMessage = "An exception occured during the rebuilding of the Signature Blob. Error Message is :" + ex.Message;
                return false;
            }
        }
        #endregion // Public Methods
    }
    #endregion

    #region helper classes
    /// <summary>
    /// Static helpers for fixed-size values and byte runs; the read methods move a caller-held
    /// index forward by the size read, which is how the constructor and the stroke loops walk a
    /// blob in sequence.
    /// </summary>
    internal class BitMapper
    {
        public static void WriteInt32(MemoryStream stream, Int32 data)
        {
            stream.Write(BitConverter.GetBytes(data), 0, Marshal.SizeOf(data));
        }

        public static void WriteInt64(MemoryStream stream, Int64 data)
        {
            stream.Write(BitConverter.GetBytes(data), 0, Marshal.SizeOf(data));
        }

        public static void WriteString(MemoryStream stream, string data)
        {
            // Writes the length as a 32-bit prefix, then data.Length ASCII bytes, one byte per
            // character.
            BitMapper.WriteInt32(stream, data.Length);
            stream.Write(ASCIIEncoding.ASCII.GetBytes(data), 0, data.Length);
        }

        public static Int32 GetInt32(byte[] bits, ref int bitsIndex)
        {
            // BitConverter reads in machine byte order and throws when fewer than four bytes
            // remain at bitsIndex; the index moves by 4 only after a successful read.
            Int32 temp = BitConverter.ToInt32(bits, bitsIndex);
            bitsIndex += Marshal.SizeOf(temp);
            return temp;
        }

        public static Int64 GetInt64(byte[] bits, ref int bitsIndex)
        {
            // Same as GetInt32 for 8-byte values; the index moves by 8.
            Int64 temp = BitConverter.ToInt64(bits, bitsIndex);
            bitsIndex += Marshal.SizeOf(temp);
            return temp;
        }

        public static byte[] GetBytes(byte[] bits, ref int bitsIndex, int length)
        {
            // Checks that the length fits in the bytes left before copying, then advances the
            // index by that length.
            if (length < 0 || length > bits.Length - bitsIndex)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            byte[] temp = new byte[length];
            Buffer.BlockCopy(bits, bitsIndex, temp, 0, length);
            bitsIndex += length;
            return temp;
        }

        /// <summary>
        /// Copies without a range check and without moving the index, since the index is passed by
        /// value.
        /// </summary>
        public static byte[] GetBytesForEncryption(byte[] bits, int bitsIndex, int length)
        {
            byte[] temp = new byte[length];
            Buffer.BlockCopy(bits, bitsIndex, temp, 0, length);
            return temp;
        }
    }
    #endregion
}
