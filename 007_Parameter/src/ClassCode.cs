/*
 * Per-class codes that go into Error together with AssemblyCode; UndoRedoTable and
 * ValueRelationAddon each pass their own member.
 */
namespace Parameter
{
    /// <summary>
    /// Values are implicit counts from zero, so inserting or reordering a member shifts every later
    /// code and leaves the trailing number comments wrong.
    /// </summary>
    internal enum ClassCode
    {
        State, //0
        Data,  //1
        ParameterImage, //2
        UndoRedoCommand,  //3 
        UndoRedoTable,   //4
        AckNack,        //5
        Error,  //6
        ParameterTable, //7
        Parameter,  //8

        BinaryParameterService, //9
        Name, //10
        XmlBinaryParameterService, //11
        StepwiseParameterXmlConverter, //12

        SingleBinding, //13
        OctupleBinding, //14
        BindingTable, //15

        ObjectmapSingleBindingElementConverter, //16
        XmlParameterInfoBindingService, //17
        ObjectmapOctupleBindingElementConverter, //18

        XmlCommObjectBindintService, //19
        ParameterInfoSingleBindingElementConverter, //20
        ParameterInfoOctupleBindingElementConverter,  //21
        
        BinaryParameterBindingService, //22

        ParameterResourceObject, //23
        ParameterBeforeAfterImages, //24
        RelationAddon,  //25
        RelationAddonElementConverter,  //26

        ValueRelationAddon, //27
        ValueRelationAddonElementConverter, //28

    }
}
