/// <summary>
/// Handed to a ProgressBarTimer callback; calling Stop keeps the timer from starting its next
/// cycle.
/// </summary>
public class ProgressBarCallback {
    public bool stop { get; set; }

    public void Stop() {
        stop = true;
    }
}
