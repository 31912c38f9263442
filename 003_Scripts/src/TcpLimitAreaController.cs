/*
 * Each frame, resizes and moves this object to the box given by recieveCommand.TcpLimitArea;
 * frames with no area set are skipped.
 */
using UnityEngine;

// TCPのエリア変更
public class TcpLimitAreaController : MonoBehaviour
{
    public RecieveCommand recieveCommand;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        var tcpLimitArea = recieveCommand.TcpLimitArea;
        if (tcpLimitArea is null) return;

        var XPlus = tcpLimitArea.XPlus;
        var XMinus = tcpLimitArea.XMinus;
        var YPlus = tcpLimitArea.YPlus;
        var YMinus = tcpLimitArea.YMinus;
        var ZPlus = tcpLimitArea.ZPlus;
        var ZMinus = tcpLimitArea.ZMinus;

        var XDistance = Mathf.Abs(XPlus - XMinus);
        var YDistance = Mathf.Abs(YPlus - YMinus);
        var ZDistance = Mathf.Abs(ZPlus - ZMinus);

        XDistance = XDistance == 0 ? 1 : XDistance;
        YDistance = YDistance == 0 ? 1 : YDistance;
        ZDistance = ZDistance == 0 ? 1 : ZDistance;

        // Robot Z maps to Unity Y and robot Y to Unity Z, and a side of zero length gets size 1.
        // Position is the minus bound plus half the size, so XMinus -100 and XPlus 300 give size
        // 400 centred at 100.
        transform.localScale = new Vector3(XDistance, ZDistance, YDistance);
        transform.localPosition = new Vector3(XDistance / 2 + XMinus, ZDistance / 2 + ZMinus, YDistance / 2 + YMinus);
    }
}
