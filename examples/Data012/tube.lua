-- Agent class "tube": bound on the scene's Tube node. Makes a test tube of its own scene object and hands its id to
-- the beaker (the global TUBE); prints what it holds after the beaker has poured into it.
local Tube = {}

function Tube:Start()
    local vessel = self.VLabChemistryContainer
    vessel:Bind(self.id)
    TUBE = vessel:CreateContainer(2)
    print("tube: vessel " .. tostring(TUBE) .. ", volume " .. string.format("%.2f", vessel:GetContainerVolume()) .. " ml")
    self.frame = 0
end

function Tube:Update(dt)
    self.frame = self.frame + 1
    if self.frame == 130 then
        local vessel = self.VLabChemistryContainer
        print(string.format("tube: liquid %.3f ml, %.3f g", vessel:GetArtifactVolume(4), vessel:GetArtifactMass(4)))
    end
end

return Tube
