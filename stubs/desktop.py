#!/usr/bin/python3
# Part of the stand-in desktop on a LAN host's display (lan.sh starts it beside openbox). Mono's
# X11 backend hides a window by unmapping it, but a window it shows and hides again within a few
# milliseconds is still waiting for the window manager to map it, and the window manager maps it
# afterwards: an empty frame is left over the program (on Windows the window is simply hidden).
# This watches the windows the window manager maps and unmaps again each Mono window whose inner
# (client) window the program has already hidden, which withdraws it as the program asked.
from Xlib import X, display, error

d = display.Display()
WM_STATE = d.intern_atom("WM_STATE")
root = d.screen().root
root.change_attributes(event_mask=X.SubstructureNotifyMask)


def withdraw_hidden(window):
    """Unmaps managed windows below window whose single inner window is unmapped."""
    for child in window.query_tree().children:
        if child.get_full_property(WM_STATE, X.AnyPropertyType) is None:
            withdraw_hidden(child)
            continue
        inner = child.query_tree().children
        if len(inner) == 1 and inner[0].get_attributes().map_state == X.IsUnmapped:
            child.unmap()
            d.sync()


while True:
    event = d.next_event()
    if event.type == X.MapNotify:
        try:
            withdraw_hidden(event.window)
        except error.XError:
            pass
