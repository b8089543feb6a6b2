/*
 * Carries one upgrade step's outcome; it starts as success with empty message text.
 */
namespace GalvaDor.CALDERO.Patch.Common
{
    public class PatchResultInfo
    {
        public PatchResult patchResult = PatchResult.patchSucess;

        public string resultInfo = "";

        public PatchResultInfo()
        {
        }
    }
}
