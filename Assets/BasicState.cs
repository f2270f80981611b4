/// <summary>
/// Base of the zombie's states. Update returns the id of the state to be in next; the base one
/// stays in this state.
/// </summary>
public class BasicState
{
	public Zombie target;
	public int id;

	public BasicState(Zombie target, int id)
	{
		this.target = target;
		this.id = id;
	}

	public virtual int Update()
	{
		return id;
	}

	public virtual void DoAction(string action)
	{
	}
}
