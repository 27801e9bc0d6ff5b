-- Agent class "door": bound on the scene's Door node. Plays the scene's sequence "Intro" through 059's sequence
-- component; the sequence's event track calls SeqEvt_Open, its Lua-string track runs a line with self bound.
local Door = {}

function Door:Start()
    print("door: agent " .. self.id .. " on " .. self.gameObject.name)
    self.Sequence:PlaySequence("Intro", function(mgr, frame)
        print("door: sequence " .. mgr.name .. " over at frame " .. frame)
    end)
end

function Door:SeqEvt_Open(track, param)
    print("door: event Open(" .. param .. ")")
    self.opened = true
end

return Door
