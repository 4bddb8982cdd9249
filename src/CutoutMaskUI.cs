/*
 * An Image whose stencil test passes only where the stencil value differs from the reference, so
 * an area already masked is cut out rather than shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
    public override Material materialForRendering
    {
        get
        {
            // make copy to prevent https://docs.unity3d.com/ScriptReference/Material-sharedMaterial.html
            Material _materialForRendering = new Material(base.materialForRendering);
            _materialForRendering.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return _materialForRendering;
        }
    }
}
