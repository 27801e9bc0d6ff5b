-- Agent class "steps": bound on the scene's Teacher node. Scores the experiment's steps through 012's ChemistryStep
-- component: registers for the accepted conditions, key operations and faulty operations (each handed all reports
-- of its kind so far, as JSON), then reports a key operation, two condition results and a faulty operation.
local Steps = {}

function Steps:Start()
    local step = self.ChemistryStep
    step:RegisterAcceptConditions(function(agent, json) print("steps: conditions " .. json) end)
    step:RegisterAcceptKeyOperations(function(agent, json) print("steps: key operations " .. json) end)
    step:RegisterAcceptFaultyOperations(function(agent, json) print("steps: faulty operations " .. json) end)
    self.frame = 0
end

function Steps:Update(dt)
    self.frame = self.frame + 1
    local step = self.ChemistryStep
    if self.frame == 10 then step:OnKeyOperation("pour_acid", 1, 0.5, 0) end
    if self.frame == 20 then step:OnConditionResult("gas_released", false) end
    if self.frame == 100 then step:OnConditionResult("gas_released", true, 1, 0.6, 0) end
    if self.frame == 110 then step:OnFaultyOperation(3) end
end

return Steps
