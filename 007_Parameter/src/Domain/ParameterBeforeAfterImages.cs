/*
 * Pairs one parameter's image before and after a change with the operation type that caused it;
 * the addons match on Before.ParameterKey and read After.Data.
 */
namespace Parameter.Domain
{
    public class ParameterBeforeAfterImages
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ParameterBeforeAfterImages;

        public OperateType OperateType { get; }

        public ParameterImage Before { get; }

        public ParameterImage After { get; }

        public ParameterBeforeAfterImages(OperateType operateType, ParameterImage before, ParameterImage after)
        {
            this.OperateType = operateType;
            this.Before = before;
            this.After = after;
        }
    }
}
