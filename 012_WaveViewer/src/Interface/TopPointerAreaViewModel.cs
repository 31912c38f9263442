using WaveViewer.Domain;

namespace WaveViewer.Interface {
  /// <summary>
  /// Implements the items shown at the top trigger portion of the viewer.
  /// </summary>
  internal class TopPointerAreaViewModel {
		private readonly TriggerModel model;

		/// <summary>
		/// Constructs a new instance of the TopPointerAreaViewModel type.
		/// </summary>
		public TopPointerAreaViewModel(TriggerModel model) {
      this.model = model;
    }

		/// <summary>
		/// Deselects the current trigger.
		/// </summary>
    public void Deselect() {
      // Acts on the model's trigger position itself, so everything sharing that model sees the
      // change; this class holds no selection.
      model.TriggerPosition.Deselect();
    }

    private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;

    private static readonly ClassCode classCode = ClassCode.TopPointerAreaViewModel;

  }

}
