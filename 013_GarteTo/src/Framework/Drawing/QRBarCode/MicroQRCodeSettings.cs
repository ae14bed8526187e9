/*
 * Extends the QR settings with a mask choice, limits Version to 1 through 4, and adds Mask and
 * Version to equality and hashing.
 */
using GarteTo.Framework.Drawing.QRBarCode;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing.QRBarCode
{
  [ComVisible(true)]
  [TypeConverter(typeof (GenericTypeConverter))]
  public class MicroQRCodeSettings : CodeSettings
  {
    private MicroQRCodeMask mask;

    [DefaultValue(MicroQRCodeMask.Mask00)]
    [XSerializable]
    [LocalizableDescription("Reporting.Descriptions", "MicroQRCodeSettings.Mask", "Determines mask of MicroQRCode.")]
    public MicroQRCodeMask Mask
    {
      get
      {
        return this.mask;
      }
      set
      {
        this.mask = value;
      }
    }

    protected override int MaxVersion()
    {
      return 4;
    }

    public override bool Equals(object obj)
    {
      MicroQRCodeSettings codeSettings;
      // The base comparison runs first, so the three base options, Mask and Version must all
      // match.
      if ((codeSettings = obj as MicroQRCodeSettings) == null || !base.Equals((object) codeSettings) || this.Mask != codeSettings.Mask)
        return false;
      return this.Version == codeSettings.Version;
    }

    public override int GetHashCode()
    {
      // Addition binds tighter than ^, so this computes (Version + 40) ^ ((int)Mask + 8) ^ the
      // base hash; version 4 contributes 44.
      return this.Version + 40 ^ (int) (this.Mask + 8) ^ base.GetHashCode();
    }
  }
}
