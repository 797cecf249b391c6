/*
 * Event data fixed at construction: a participant, an optional vm and its id, an action string and
 * whether the slot is empty.
 */
using System;

namespace SolleVo.UiKit.Avalonia.Controls;

public sealed class PeldevioParticipantVmMosaicActionEventArgs : EventArgs
{
    public PeldevioParticipantVmMosaicActionEventArgs(
        object participant,
        object? vm,
        int? vmId,
        string action,
        bool isEmptySlot)
    {
        Participant = participant;
        // Vm and VmId are stored separately with no check tying them, so either may be null alone.
        Vm = vm;
        VmId = vmId;
        Action = action;
        IsEmptySlot = isEmptySlot;
    }

    public object Participant { get; }

    public object? Vm { get; }

    public int? VmId { get; }

    public string Action { get; }

    public bool IsEmptySlot { get; }
}
