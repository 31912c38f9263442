namespace Parameter.Interface
{
    /// <summary>
    /// Maps a SingleBinding to a "single" element binding a parameter key to one info key.
    /// </summary>
    internal class ParameterInfoSingleBindingElementConverter : ObjectmapSingleBindingElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ParameterInfoSingleBindingElementConverter;

        protected override string TargetAttributeName => "infokey";
    }
}
