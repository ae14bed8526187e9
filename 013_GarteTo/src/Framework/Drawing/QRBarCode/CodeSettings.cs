/*
 * Holds QR code options (error correction level, mirror imaging, reflectance reversal and version)
 * and declares serializer and designer defaults on each property. Subclasses set the version
 * range: the Version setter asks MaxVersion for its upper bound, and the base MaxVersion throws
 * NotSupportedException, so only a subclass that overrides it can accept a version. Equality and
 * hashing cover the other three options but not Version.
 */
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing.QRBarCode
{
  [TypeConverter(typeof (GenericTypeConverter))]
  [ComVisible(true)]
  public class CodeSettings
  {
    /// <summary>
    /// The initial values match the DefaultValue attributes below, level L and version 4.
    /// </summary>
    private QRCodeErrorCorrectionLevel errorCorrectionLevel = QRCodeErrorCorrectionLevel.L;
    private bool mirrorImaging;
    private bool reflectanceReversal;
    private int version = 4;

    [XSerializable]
    [DefaultValue(QRCodeErrorCorrectionLevel.L)]
    [LocalizableDescription("Reporting.Descriptions", "CodeSettings.ErrorCorrectionLevl", "Determines error correction level of QRCode.")]
    public QRCodeErrorCorrectionLevel ErrorCorrectionLevel
    {
      get
      {
        return this.errorCorrectionLevel;
      }
      set
      {
        this.errorCorrectionLevel = value;
      }
    }

    [DefaultValue(false)]
    [LocalizableDescription("Reporting.Descriptions", "CodeSettings.MirrorImaging", "Determines mirror imaging of QRCode.")]
    [XSerializable]
    public bool MirrorImaging
    {
      get
      {
        return this.mirrorImaging;
      }
      set
      {
        this.mirrorImaging = value;
      }
    }

    [XSerializable]
    [DefaultValue(false)]
    [LocalizableDescription("Reporting.Descriptions", "CodeSettings.ReflectanceReversal", "Determines reflectance reversal of QRCode.")]
    public bool ReflectanceReversal
    {
      get
      {
        return this.reflectanceReversal;
      }
      set
      {
        this.reflectanceReversal = value;
      }
    }

    [LocalizableDescription("Reporting.Descriptions", "QRCodeSettings.Version", "Determines version of QRCode.")]
    [DefaultValue(4)]
    [XSerializable]
    public int Version
    {
      get
      {
        return this.version;
      }
      // Accepts 1 through MaxVersion inclusive. With a maximum of 4, setting 0 or 5 throws the
      // exception built by ExceptionBuilder and keeps the old value.
      set
      {
        if (value < 1 || value > this.MaxVersion())
          throw ExceptionBuilder.SetVersionQrCode(this.MaxVersion());
        this.version = value;
      }
    }

    protected virtual int MaxVersion()
    {
      throw new System.NotSupportedException();
    }

    public override bool Equals(object obj)
    {
      CodeSettings codeSettings = obj as CodeSettings;
      if (codeSettings == null || this.ErrorCorrectionLevel != codeSettings.ErrorCorrectionLevel || (this.MirrorImaging != codeSettings.MirrorImaging || this.ReflectanceReversal != codeSettings.ReflectanceReversal))
        return false;
      return true;
    }

    /// <summary>
    /// Uses the same three fields as Equals, so settings that compare equal get equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
      return (int) this.ErrorCorrectionLevel ^ (this.MirrorImaging ? 1 : 0) ^ (this.ReflectanceReversal ? 1 : 0);
    }
  }
}
