// Stand-in for Microsoft.WindowsCE.Forms (Windows CE SDK): only LogFont and its enums, at compile
// level. The program's only use is ChartUtil.DrawBigText, which nothing calls.
namespace Microsoft.WindowsCE.Forms
{
    public enum LogFontCharSet : byte { Default = 1 }
    public enum LogFontPrecision : byte { Default = 0 }
    public enum LogFontClipPrecision : byte { Default = 0 }
    public enum LogFontQuality : byte { Default = 0, ClearType = 5 }
    public enum LogFontPitchAndFamily : byte { Default = 0 }

    public class LogFont
    {
        public int Height;
        public int Escapement;
        public int Orientation;
        public string FaceName;
        public LogFontCharSet CharSet;
        public LogFontPrecision OutPrecision;
        public LogFontClipPrecision ClipPrecision;
        public LogFontQuality Quality;
        public LogFontPitchAndFamily PitchAndFamily;
    }
}
