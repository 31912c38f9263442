/*
 * Sets the starting state of the trajectory display toggles: the TCP toggle on and all six axis
 * toggles off.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitTrajectoryControl : MonoBehaviour
{
    [SerializeField] private Toggle tcpViewControl;
    [SerializeField] private Toggle Ax1ViewControl;
    [SerializeField] private Toggle Ax2ViewControl;
    [SerializeField] private Toggle Ax3ViewControl;
    [SerializeField] private Toggle Ax4ViewControl;
    [SerializeField] private Toggle Ax5ViewControl;
    [SerializeField] private Toggle Ax6ViewControl;

    // Start is called before the first frame update
    void Start()
    {
        // Changing isOn fires each Toggle's onValueChanged listeners, so the matching displays
        // follow this initial state.
        tcpViewControl.isOn = true;
        Ax1ViewControl.isOn = false;
        Ax2ViewControl.isOn = false;
        Ax3ViewControl.isOn = false;
        Ax4ViewControl.isOn = false;
        Ax5ViewControl.isOn = false;
        Ax6ViewControl.isOn = false;
    }
}
