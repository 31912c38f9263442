/*
 * Defines the identifiers that the model classes store in private static fields: one assembly code
 * shared by all of them, and one class code per class.
 */
namespace WaveViewer
{
	internal enum AssemblyCode
	{
		Code = 19,
	}
	/// <summary>
	/// Members take implicit values from 0 in declaration order, so WaveView is 0 and ColorPalette
	/// is 1. Inserting or reordering entries renumbers every later member.
	/// </summary>
	internal enum ClassCode
	{
		WaveView,
		ColorPalette,
		GridArea,
		GridModel,
		GridAreaViewModel,
		VerticalLocationModel,
		ChannelModel,
		WaveLineAreaViewModel,
		WaveModel,
		AnalogWaveInterpolator,
		DigitalWaveInterpolator,
		WaveLineArea,
		WaveViewModel,
		LeftScaleArea,
		ScaleArea,
		ScaleAreaViewModel,
		ChannelTable,
		TopPointerArea,
		WaveViewerService,
		ChannelPointerArea,
		ChannelPointerAreaViewModel,
		TriggerModel,
		TriggerLevelPointerAreaViewModel,
		TriggerLevelPointerArea,
		HorizontalLocationModel,
		BasicLocationModel,
		TimeScale,
		TriggerPositionPointerAreaViewModel,
		TriggerPositionPointerArea,
		BottomInfoArea,
		LeftPointerArea,
		RightScaleArea,
		TopInfoArea,
		XmlWaveViewerService,
		SelectableModelCollection,
		KeyboardHelper,
		TriggerLevelModel,
		LeftPointerAreaViewModel,
		TriggerSettingInfoAreaViewModel,
		ViewerModel,
		TriggerSettingInfoArea,
		InformationModel,
		ValueMeasureModel,
		TimeMeasureModel,
		MeasureModel,
		BasicHorizontalMeasureModel,
		VerticalMeasureAreaViewModel,
		VerticalMeasureArea,
		HorizontalMeasureAreaViewModel,
		HorizontalMeasureArea,
		MeasureInfoAreaViewModel,
		MeasureInfoArea,
		StateModel,
		BasicVerticalMeasureModel,
		VerticalTopMeasureModel,
		VerticalBottomMeasureModel,
		HorizontalRightMeasureModel,
		HorizontalLeftMeasureModel,
		RunningStateAreaViewModel,
		RunningStateArea,
		TriggerTimeArea,
		TriggerTimeModel,
		TriggerTimeAreaViewModel,
		TriggerPositionModel,
		TopPointerAreaViewModel,
		ChannelItem,
	}
}
