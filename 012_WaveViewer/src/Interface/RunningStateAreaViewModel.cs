using WaveViewer.Domain;
using System.Drawing;

namespace WaveViewer.Interface {
  /// <summary>
  /// Implements the text that is displayed in the running state area.
  /// </summary>
  internal class RunningStateAreaViewModel {
    /// <summary>
    /// The model owns the state; this class only reads it and never changes it.
    /// </summary>
    private readonly StateModel model;

		/// <summary>
		/// Constructs a new instance of the RunningStateAreaViewModel type.
		/// </summary>
    public RunningStateAreaViewModel(StateModel model) {
      this.model = model;
    }

		/// <summary>
		/// Gets the color of the state text.
		/// </summary>
    public Color TextColor {
      // Read from the model on each access, with no copy kept here.
      get { return model.StateTextColor; }
    }

		/// <summary>
		/// Gets the state text.
		/// </summary>
    public string Text {
      get { return model.Text; }
    }

    private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;

    private static readonly ClassCode classCode = ClassCode.RunningStateAreaViewModel;

  }

}
