// Stands in for FXMaker's NcShaderParam: a renderer-side shader value fade (from, to, over a
// duration); here a plain holder of what is set.
public class NcShaderParam : NcEffectBehaviour
{
	public float m_fFrom;
	public float m_fTo = 1f;
	public float m_fDurationTime = 1f;
}
