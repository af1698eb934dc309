// Stands in for FXMaker's NcEffectAniBehaviour: an effect that animates from a start time, which
// ResetStartTime moves to now on the effect's clock.
public class NcEffectAniBehaviour : NcEffectBehaviour
{
	protected float m_fStartTime;

	public virtual void ResetStartTime()
	{
		m_fStartTime = GetEngineTime();
	}
}
