-- Agent class "door": bound on the scene's Door node. Plays the scene's sequence "Intro" through 059's sequence
-- component; the sequence's event track calls SeqEvt_Open, its Lua-string track runs a line with self bound. A click
-- on the door and the O key reach it through 011's Event, CursorRegister and Input components.
local Door = {}

function Door:Start()
    print("door: agent " .. self.id .. " on " .. self.gameObject.name)
    -- 011: a click on the door and the O key, through the Event, CursorRegister and Input components.
    self.Event:OnClickFunc("knock", function(door)
        print("door: clicked (Event component), opened " .. tostring(door.opened))
    end)
    self.cursorId = self.CursorRegister:Bind(self.id, "", function(door)
        print("door: clicked (CursorRegister), cursor " .. door.CursorRegister:GetViewModel(door.cursorId).CursorType)
    end)
    self.Input:BindKeyDown(function(key)
        print("door: key " .. tostring(key) .. " down (Input component)")
    end, "O")
    self.Sequence:PlaySequence("Intro", function(mgr, frame)
        print("door: sequence " .. mgr.name .. " over at frame " .. frame)
    end)
end

function Door:SeqEvt_Open(track, param)
    print("door: event Open(" .. param .. ")")
    self.opened = true
end

-- Run as an async action (004's LuaFunctionAction): waves once a frame.
function Door:Wave(times)
    for i = 1, times do
        print("door: wave " .. i)
        coroutine.yield()
    end
end

return Door
