/// <summary>
/// Outcome of a device run, logged by name after "Outcome: ".
/// </summary>
internal enum WorkerResult
{
	Succeeded,
	Failed,
	Cancelled
}
