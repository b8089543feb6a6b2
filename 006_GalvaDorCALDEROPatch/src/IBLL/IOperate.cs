/*
 * Declares the contract for one upgrade step, which gets form controls to report progress on.
 */
using System.Windows.Forms;
using GalvaDor.CALDERO.Patch.Common;

namespace GalvaDor.CALDERO.Patch.IBLL
{
    public interface IOperate
    {
        PatchResultInfo Execute(UpgradeRefering refering, ProgressBar progressBarCurrentUpgradeSite, Label labelUpgradeProgress, Patch frm);
    }
}
