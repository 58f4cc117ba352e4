public abstract partial class AbsCommando : ICommando {
			
	#region ICommand implementation
	public virtual void Execute ()
	{
		OnStart ();
		OnProccess ();
		OnFinish ();
	}
	public virtual void OnStart () {}
	public virtual void OnProccess () {}
	public virtual void OnFinish () {}
	#endregion	
}
