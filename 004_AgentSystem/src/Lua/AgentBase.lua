-- The Lua side of the agent system (part 004), loaded into its Lua state before any agent class:
-- the async runs that 004's LuaFunctionAction starts and polls (_G.Run, _G.Abort, ticked once a frame),
-- CreateNewTable (TableFactory), print through the engine's log, and the tables of agents and their components.
local runs = {}

function CreateNewTable()
    return {}
end

function print(...)
    local parts = {}
    for i = 1, select('#', ...) do
        parts[i] = tostring((select(i, ...)))
    end
    __AgentPrint(table.concat(parts, "\t"))
end

local function resume(status)
    local ok, err = coroutine.resume(status.co)
    if not ok then
        status.error = tostring(err)
        __AgentError(status.error)
    end
    if coroutine.status(status.co) == "dead" then
        status.keepWaiting = false
        runs[status] = nil
    end
end

-- Runs func(...) as a coroutine until it ends; each coroutine.yield() waits one frame.
-- The status table's keepWaiting stays true while it runs.
function Run(func, ...)
    local args = table.pack(...)
    local status = { keepWaiting = true }
    status.co = coroutine.create(function() return func(table.unpack(args, 1, args.n)) end)
    runs[status] = true
    resume(status)
    return status
end

function Abort(status)
    status.keepWaiting = false
    runs[status] = nil
end

function __AgentTickRuns()
    local list = {}
    for status in pairs(runs) do
        list[#list + 1] = status
    end
    for _, status in ipairs(list) do
        if runs[status] then
            resume(status)
        end
    end
end

-- A component's table: one function a method the component lets Lua call, called as self.Comp:Method(...).
function __AgentComponentTable(caller, names)
    local comp = {}
    for _, name in ipairs(names) do
        comp[name] = function(_, ...)
            return caller:Invoke(name, select('#', ...), { ... })
        end
    end
    return comp
end

-- An agent's instance table: its own fields over its class's functions.
function __AgentInstance(class)
    return setmetatable({}, { __index = class })
end
