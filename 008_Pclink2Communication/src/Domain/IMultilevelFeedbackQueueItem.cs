/*
 * Contract for queue items, exposing a Guid key and a permanence flag.
 */
using System;

namespace Pclink2Communication.Domain
{
    internal interface IMultilevelFeedbackQueueItem
    {
        bool IsPermanent { get; }
        Guid Key { get; }

    }
}
