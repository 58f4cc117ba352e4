public abstract partial class AbsCommando : ICommando {
			
	#region ICommand implementation
	public virtual void Execute ()
	{
		OnStart ();
		OnProccess ();
		OnFinish ();
	}
	#endregion	
}
