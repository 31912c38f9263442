/*
 * Fades every renderer material under Robots according to a slider, gated by a toggle. Awake
 * collects the materials and hooks up both the slider and the robot selector's update event. The
 * toggle handler stores the enabled flag and reapplies it, and a robot update re-collects the
 * materials and reapplies the stored flag. ChangeColor turns a slider value v into alpha 1 - v. It
 * puts a material into a transparent blend setup when alpha is below 1 and back into an opaque
 * setup when alpha is exactly 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TransmittanceController : MonoBehaviour
{
    public RobotSelector robotSelector;
    public Slider Input;
    public GameObject Robots; // TransmittanceControllerの子供にロボットがいる想定
    /// <summary>
    /// This is a lazy query, so each enumeration reads Renderer.material again for the renderers
    /// found when the query was built.
    /// </summary>
    private IEnumerable<Material> materials; // ロボットのMP


    /// <summary>
    /// Starts false, so moving the slider does nothing until the toggle turns this on.
    /// </summary>
    private bool enable;

    private void Awake()
    {
        // Subscribed in Awake, so robotSelector must already be assigned in the inspector when
        // this object wakes.
        this.robotSelector.ReqRonotInfoUpdate += this.RobotSelector_ReqRonotInfoUpdate;
        this.materials = this.Robots.GetComponentsInChildren<Renderer>()
                                    .Select(r => r.material);
        this.Input.onValueChanged.AddListener(this.OnValueChanged);
    }

    private void RobotSelector_ReqRonotInfoUpdate()
    {
        // Rebuilt because the set of child renderers may have changed with the robot selection.
        this.materials = this.Robots.GetComponentsInChildren<Renderer>()
                            .Select(r => r.material);

        // Reapplies the stored state so the new materials match it: the slider value if enabled,
        // full opacity if not.
        OnValueChangedCore(enable);
    }

    /// <summary>
    /// 透明度の値が変わった時に実施する
    /// </summary>
    /// <param name="value">スライドバリュー値</param>
    public void OnValueChanged(float value)
    {
        //スライドバーのValueは透明度を持つ
        //スライドバー自体の透明度設定は0が透明、１が不透明
        //color.aはその反対、０が不透明、１が透明

        if (!this.enable)
        {
            return;
        }

        this.ChangeColor(value);
    }

    /// <summary>
    /// ロボットの透明度設定
    /// UnityRender.AlphaToCoverage (Queue=AlphaTest)
    /// UnityUI.Alpha (Queue=Transparent)
    /// 
    /// shaderのソースを見る限りＵＩと同じレンダーモード(透明）にするためプロパティの数値を変える必要がある
    /// Query=Transparentで行う
    /// そこには"_Mode","_SrcBlend" etc.とあったのでマテリアルの持っているプロパティを変更すればよい
    /// (ShaderToodLabのShowProperty使用 https://gamedev.stackexchange.com/questions/36736/unity-c-accessing-property)
    /// </summary>
    /// <param name="value"></param>
    private void ChangeColor(float value)
    {
        // Null only before Awake has run.
        if (this.materials == null)
        {
            return;
        }

        foreach (var material in this.materials)
        {
            var color = material.color;

            // A slider value of 0.3 gives alpha 0.7, while a slider value of 0 gives alpha 1,
            // which takes the opaque branch.
            color.a = 1 - value;

            // Any alpha below 1 uses the transparent setup, including negative alpha from slider
            // values above 1.
            if (color.a < 1)
            {
                material.SetFloat("_Mode", 3);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
            }
            else
            {
                material.SetFloat("_Mode", 0);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // A value of -1 makes the material use its shader's own render queue again.
                material.renderQueue = -1;
            }

            // The colour is written after the mode switch, through the "_Color" property.
            material.SetColor("_Color", color);
        }
    }

    /// <summary>
    /// Toggle overload: the Core method stores isOn and applies the matching alpha.
    /// </summary>
    public void OnValueChanged(Toggle value)
    {
        this.OnValueChangedCore(value.isOn);
    }

    private void OnValueChangedCore(bool value)
    {
        this.enable = value;

        // When disabled this passes 0, which becomes alpha 1 and restores every material to
        // opaque.
        var alphaValue = this.enable ? this.Input.value : 0;
        this.ChangeColor(alphaValue);
    }
}
