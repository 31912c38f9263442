/*
 * Enumerates one code per class, passed with AssemblyCode.Code when an Error is built, as
 * ValueRelationAddon does. Members take implicit values from zero in declaration order, so
 * inserting, removing or reordering a member shifts the numeric code of every member after it.
 */
namespace OperationData
{
    enum ClassCode
    {
        State,
        Data,
        OperationDataImage,
        UndoRedoCommand,
        UndoRedoTable,
        AckNack,
        Error,
        OperationDataTable,
        OperationData,
        BinaryOperationDataService,
        Name,
        XmlBinaryOperationDataService,
        StepwiseOperationDataXmlConverter,
        SingleBinding,
        OctupleBinding,
        BindingTable,
        ObjectmapSingleBindingElementConverter,
        XmlOperationDataInfoBindingService,
        ObjectmapOctupleBindingElementConverter,
        XmlCommObjectBindintService,
        OperationDataInfoSingleBindingElementConverter,
        OperationDataInfoOctupleBindingElementConverter,
        BinaryOperationDataBindingService,
        OperationDataResourceObject,
        OperationDataBeforeAfterImages,
        RelationAddon,
        RelationAddonElementConverter,
        ValueRelationAddon,
        ValueRelationAddonElementConverter,
        OperationSequenceTable,
        OperationDataService
    }
}
