/*
 * Abstract base for one upgrade task. It keeps the UpgradeRefering settings and an IOperate for
 * subclasses. Each subclass implements Excute, which receives the form's progress controls, data
 * tables and grids and returns a PatchResultInfo.
 */
using System.Data;
using System.Windows.Forms;
using GalvaDor.CALDERO.Patch.Common;
namespace GalvaDor.CALDERO.Patch.IBLL
{
    public abstract class IUpgrade
    {
        protected UpgradeRefering refer;

        protected IOperate operate;

        public IUpgrade(UpgradeRefering refer, IOperate operate)
        {
            this.refer = refer;
            this.operate = operate;
        }

        public UpgradeRefering Refer
        {
            get { return refer; }
        }

        public abstract PatchResultInfo Excute(ProgressBar progressBarCurrentUpgradeSite, System.Windows.Forms.Label labelUpgradeProgress,
            Patch frm, DataTable initState, DataTable AspUnitState, DataGrid dataGridInitInfo, System.Windows.Forms.DataGrid dataGridUnitGroupUpgrade, System.Windows.Forms.Label labelUpgradeSiteName);
    }
}
