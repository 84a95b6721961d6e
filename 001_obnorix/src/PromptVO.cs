/*
 * Bundles everything an OverlayView prompt needs: title, message, two button labels, a prompt type
 * and two callbacks.
 */
using obnorix.gamescene;
using System;

// Entities
public struct PromptVO
{
    public string                   title;
    public string                   message;
    public string                   button1Label;
    public string                   button2Label;
    public OverlayView.PromptType   type;
    /// <summary>
    /// button1Handler goes with button1Label and button2Handler with button2Label; each is an
    /// Action, so callers can pass a closure.
    /// </summary>
    public Action                   button1Handler;
    public Action                   button2Handler;

    public PromptVO(string title, string message, string button1Label, string button2Label, OverlayView.PromptType type, Action button1Handler, Action button2Handler)
    {
        this.title = title;
        this.message = message;
        this.button1Label = button1Label;
        this.button2Label = button2Label;
        this.type = type;
        this.button1Handler = button1Handler;
        this.button2Handler = button2Handler;
    }
}
