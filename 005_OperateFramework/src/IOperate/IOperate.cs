/*
 * Declares the contract for one operation that runs against the business layer.
 */
namespace OperateFramework.IOperate
{
    using Common;

    public interface IOperate
    {
        void Execute(operateRefering operateRefering, OperateBusiness operateDA);
    }
}
