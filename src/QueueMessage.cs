/*
 * Wraps one string-to-string dictionary that each instance creates empty.
 */
using System.Collections.Generic;

public class QueueMessage {
    public Dictionary<string, string> queueList = new Dictionary<string, string>();
}
