local BeakerAgent = {}
function BeakerAgent:Start()
    print("beaker agent started")
end
return BeakerAgent
