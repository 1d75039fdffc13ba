// BattleType is the battle kind of Battle (the request files once imported it with "using Battle;").
global using BattleType = Battle.BattleType;
