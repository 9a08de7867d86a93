// Stand-in for the EasyMobile and Master Audio (DarkTonic.MasterAudio) packages, which src/ only names in using lines.
// A namespace exists for another assembly only if it holds a type, so each gets one internal placeholder.

namespace EasyMobile
{
    internal class Placeholder { }
}

namespace DarkTonic.MasterAudio
{
    internal class Placeholder { }
}
