// Stand-in for iT, the holder of the iTween argument-key names HUD uses: each constant is the key itself.
public static class iT
{
    public static class MoveTo
    {
        public const string delay = "delay";
        public const string easetype = "easetype";
        public const string ignoretimescale = "ignoretimescale";
        public const string oncomplete = "oncomplete";
        public const string oncompletetarget = "oncompletetarget";
        public const string time = "time";
        public const string x = "x";
        public const string y = "y";
    }

    public static class ScaleTo
    {
        public const string easetype = "easetype";
        public const string oncomplete = "oncomplete";
        public const string oncompletetarget = "oncompletetarget";
        public const string scale = "scale";
        public const string time = "time";
    }
}
