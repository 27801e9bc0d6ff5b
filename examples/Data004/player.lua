-- Agent class "player": the player's own agent (PlayerControl = true makes 004's PlayerControl), made by the
-- example for the connection's player.
return { PlayerControl = true }
