/// <summary>Records the billing ids that the game asks for (each answer passes the SDK's event) while it lives.</summary>
sealed class BillingAsks : IDisposable
{
	public readonly List<int> Ids = new List<int>();

	public BillingAsks() { FacadeListener.OnIvyPaymentEvent += Record; }

	void Record(int id, bool paid) { Ids.Add(id); }

	public void Dispose() { FacadeListener.OnIvyPaymentEvent -= Record; }
}
