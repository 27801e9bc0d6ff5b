-- Agent class "panel": bound on the scene's Panel node. Drives the scene's number box and button (GUI nodes whose
-- guids the example hands over as the globals NUMBER and BUTTON) through 138's GUI component: sets the box's
-- range, step and value step by step in an async run (_G.Run, one step a frame), labels the button and binds a
-- Lua function to its click, puts the box on layer 3 (over the button), then hides the box.
local Panel = {}

function Panel:Start()
    self.GUI:NumberInputSetMaxValue(NUMBER, 10)
    self.GUI:NumberInputSetStepValue(NUMBER, 2)
    self.GUI:SetButtonText(BUTTON, "Add 3")
    self.GUI:AddButtonOnClickListener(BUTTON, function()
        local value = self.GUI:NumberInputGetCurrentValue(NUMBER, 0)
        print("panel: button clicked, number " .. value .. " + 3")
        self.GUI:NumberInputSetCurrentValue(NUMBER, value + 3)
    end)
    Run(function()
        for i = 1, 3 do
            self.GUI:NumberInputSetCurrentValue(NUMBER, i * 4)
            print("panel: number set to " .. i * 4 .. ", reads " .. self.GUI:NumberInputGetCurrentValue(NUMBER, 0))
            coroutine.yield()
        end
        print("panel: number max " .. self.GUI:NumberInputGetMaxValue(NUMBER) .. ", step " .. self.GUI:NumberInputGetStepValue(NUMBER))
    end)
end

function Panel:Update(dt)
    self.frames = (self.frames or 0) + 1
    if self.frames == 10 then
        self.GUI:ControlLayerSetIndex(NUMBER, 3)
        print("panel: number box on layer " .. self.GUI:ControlLayerGetIndex(NUMBER) .. ", button on " .. self.GUI:ControlLayerGetIndex(BUTTON))
    end
    if self.frames == 30 then
        self.GUI:Hide(NUMBER)
        print("panel: number hidden")
    end
end

return Panel
