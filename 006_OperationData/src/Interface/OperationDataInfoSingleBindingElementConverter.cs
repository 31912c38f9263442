namespace OperationData.Interface
{
    /// <summary>
    /// Maps a SingleBinding to a "single" element binding a data key to one info key.
    /// </summary>
    internal class OperationDataInfoSingleBindingElementConverter : ObjectmapSingleBindingElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.OperationDataInfoSingleBindingElementConverter;

        protected override string TargetAttributeName => "infokey";
    }
}
