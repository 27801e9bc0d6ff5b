-- Agent class "beaker": bound on the scene's Beaker node. Sets the lab up through 012's container manager
-- (config folder from the global STREAMING, logging, a flame), makes a vessel of its own scene object (Bind to its
-- agent id, CreateContainer), registers for its reactions, drugs and container changes, fills it with marble
-- (drug 4, 5 g solid) and dilute hydrochloric acid (drug 1, 20 ml solution) and prints what the components report;
-- binds the marble's engine component; at frame 100 it links the heat to the tube (global TUBE) and pours 5 ml
-- into it; at frame 140 it saves the vessel's record, empties it and restores it.
local Beaker = {}

function Beaker:Start()
    local mgr = self.VLabChemistryContainerMgr
    local vessel = self.VLabChemistryContainer
    mgr:InitConfigPath(STREAMING)
    mgr:SetLog(true)
    mgr:SwitchLog(true, false, false, false, false)
    print("beaker: bind to agent " .. self.id .. ": " .. tostring(vessel:Bind(self.id)))
    self.vesselId = vessel:CreateContainer(1)
    print("beaker: vessel " .. tostring(self.vesselId) .. ", volume " .. vessel:GetContainerVolume() .. " ml")
    self.reaction = {}
    vessel:RegisterReactionNotify(function(agent)
        print("beaker: reaction " .. agent.reaction.State .. " " .. agent.reaction.Formula)
    end, self.reaction)
    self.drug = {}
    vessel:RegisterArtifactNotify(function(agent)
        local d = agent.drug
        if d.CnName and not agent.seen[d.CnName] then
            agent.seen[d.CnName] = true
            print("beaker: drug " .. d.CnName .. " (" .. tostring(d.ArtifactID) .. ") " .. string.format("%.2f", d.Volume or 0) .. " ml")
            if d.CnName == "大理石" then agent:WatchMarble(d.ArtifactID) end
        end
    end, self.drug, {"ArtifactID", "CnName", "Volume", "Mass"}, nil)
    self.seen = {}
    self.container = {}
    vessel:RegisterContainerNotify(function(agent) agent.containerEvents = (agent.containerEvents or 0) + 1 end,
        self.container, {"Temperature", "Pressure"}, nil)
    mgr:UpdateHeatSource(self.vesselId, 300, 300)
    mgr:StartReaction()
    print("beaker: add marble " .. tostring(vessel:AddDrug("Top", 4, 5, 1)))
    print("beaker: add acid " .. tostring(vessel:AddDrug("Top", 1, 20, 4)))
    self.frame = 0
end

-- The marble's engine component bound to the agent's ChemistryArtifactAction component.
function Beaker:WatchMarble(artifactId)
    print("beaker: marble component bound: " .. tostring(self.ChemistryArtifactAction:BindComponent(artifactId)))
end

function Beaker:Update(dt)
    local vessel = self.VLabChemistryContainer
    self.frame = self.frame + 1
    if self.frame == 100 then
        local mgr = self.VLabChemistryContainerMgr
        mgr:SetSpeedRate(2)
        print("beaker: heat linked to the tube: " .. tostring(mgr:LinkHeatContainer(self.vesselId, TUBE)))
        print("beaker: pour 5 ml of solution into the tube")
        vessel:TransPhyTypeDrug("Top", TUBE, "Mouth", 5, 4)
    end
    if self.frame == 140 then
        print(string.format("beaker: solid %.3f g, liquid %.3f ml, gas %.3f ml, pressure %.1f, container events %d",
            vessel:GetArtifactMass(1), vessel:GetArtifactVolume(4), vessel:GetArtifactVolume(3),
            vessel:GetChannelPressure("Top"), self.containerEvents or 0))
        self.record = vessel:GetContainerRecord()
        vessel:ClearDrugs()
    end
    if self.frame == 160 then
        print(string.format("beaker: emptied: solid %.3f g, liquid %.3f ml", vessel:GetArtifactMass(1), vessel:GetArtifactVolume(4)))
        vessel:RecoverContainerRecord(self.record)
    end
    if self.frame == 190 then
        print(string.format("beaker: restored: solid %.3f g, liquid %.3f ml", vessel:GetArtifactMass(1), vessel:GetArtifactVolume(4)))
    end
end

return Beaker
