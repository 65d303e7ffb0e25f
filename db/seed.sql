-- One small role play (id 1) and two logins: 'player' (game master and adventurer) and 'guest' (adventurer).
-- Map: 6 x 5 hexes, water at (0,4), an obstacle at (3,0), a road along y = 2 from x = 1 to 4.
INSERT INTO RolePlayData VALUES (1, 'Vale', '{"MapName":"Vale","Width":6,"Height":5,"Tiles":[
 {"Coords":{"X":0,"Y":0},"Type":"Default"},{"Coords":{"X":0,"Y":1},"Type":"Default"},{"Coords":{"X":0,"Y":2},"Type":"Default"},{"Coords":{"X":0,"Y":3},"Type":"Default"},{"Coords":{"X":0,"Y":4},"Type":"Water"},
 {"Coords":{"X":1,"Y":0},"Type":"Default"},{"Coords":{"X":1,"Y":1},"Type":"Default"},{"Coords":{"X":1,"Y":2},"Type":"Default","HasRoad":true},{"Coords":{"X":1,"Y":3},"Type":"Default"},{"Coords":{"X":1,"Y":4},"Type":"Default"},
 {"Coords":{"X":2,"Y":0},"Type":"Default"},{"Coords":{"X":2,"Y":1},"Type":"Default"},{"Coords":{"X":2,"Y":2},"Type":"Default","HasRoad":true},{"Coords":{"X":2,"Y":3},"Type":"Default"},{"Coords":{"X":2,"Y":4},"Type":"Default"},
 {"Coords":{"X":3,"Y":0},"Type":"Obstacle"},{"Coords":{"X":3,"Y":1},"Type":"Default"},{"Coords":{"X":3,"Y":2},"Type":"Default","HasRoad":true},{"Coords":{"X":3,"Y":3},"Type":"Default"},{"Coords":{"X":3,"Y":4},"Type":"Default"},
 {"Coords":{"X":4,"Y":0},"Type":"Default"},{"Coords":{"X":4,"Y":1},"Type":"Default"},{"Coords":{"X":4,"Y":2},"Type":"Default","HasRoad":true},{"Coords":{"X":4,"Y":3},"Type":"Default"},{"Coords":{"X":4,"Y":4},"Type":"Default"},
 {"Coords":{"X":5,"Y":0},"Type":"Default"},{"Coords":{"X":5,"Y":1},"Type":"Default"},{"Coords":{"X":5,"Y":2},"Type":"Default"},{"Coords":{"X":5,"Y":3},"Type":"Default"},{"Coords":{"X":5,"Y":4},"Type":"Default"}]}');
INSERT INTO Stats VALUES
 (1, 'Strength', 'Stats', 1, 'E8A33D', 'STR', '{"StatModifiers":[{"StatId":"0B7","Step":10,"Value":5}]}'),
 (2, 'Intelligence', 'Stats', 2, '3D7BE8', 'INT', '{}'),
 (3, 'Agility', 'Stats', 3, '4CAF50', 'AGI', '{}'),
 (7, 'Life', 'Bar', 1, 'DE6559', 'HP', '{"IsVisible":true,"Icone":"Life","EntrainDeath":true}'),
 (8, 'Mana', 'Bar', 2, '34F3FF', 'MP', '{"IsVisible":true,"Icone":"Mana","EntrainDeath":false}');
INSERT INTO Resource VALUES
 (1, 'Iron ore', 1, 5, 2, '8A8A8A', 'Ore', 0, 'Common'),
 (2, 'Copper ore', 1, 8, 2, 'B87333', 'Ore', 0, 'Common'),
 (3, 'Gold nugget', 3, 40, 2, 'FFD700', 'Ore', 1, 'Rare'),
 (4, 'Sage leaf', 1, 3, 1, '6B8E23', 'Plant', 0, 'Common');
INSERT INTO Equipment VALUES
 (1, 'Iron sword', 2, 5, 1, 0, 'Common', 50, 'A plain iron sword.', 'C0C0C0', '{"ItemBonus":{"0S1":3}}', 'Weapon');
INSERT INTO Consumable VALUES
 (1, 'Health potion', 1, 1, 'Common', 15, 0, 'FF3B3B', 'Restores 25 life.',
  '[{"Target":"Self","Effect":{"Attribute":"0B7","Value":25}}]', '{}', 1, 1, 1, 1);
INSERT INTO Job VALUES
 (1, 'Alchemist', '9C27B0', '{"MaxLevel":100}', 'Alchemist'),
 (2, 'Miner', '8A8A8A', '{"MaxLevel":100}', 'Mine');
INSERT INTO Harvest VALUES
 (1, '0R1', 2, '{}', 0, 80, 1, '{"criticalItem":["0R3"]}', 1),
 (2, '0R2', 2, '{}', 0, 70, 1, NULL, 1),
 (3, '0R4', 1, '{}', 0, 90, 1, NULL, 1);
INSERT INTO Craft VALUES
 (1, '0E1', 2, 0, 60, 2, NULL, 2, '{"listOfItem":[["0R1","2"],["0R2","1"]]}');
INSERT INTO Player VALUES ('player', 100, 10, '["MJ","Adventurer"]'), ('guest', 20, 5, '["Adventurer"]');
INSERT INTO RessourcePlayer VALUES ('player', 1, 5), ('player', 2, 3), ('player', 4, 2), ('guest', 1, 1);
INSERT INTO ConsumablePlayer VALUES ('player', 1, 2), ('guest', 1, 1);
INSERT INTO EquipmentPlayer (idPlayer, equipmentId, enchant) VALUES ('player', 1, '{}');
INSERT INTO JobPlayer VALUES ('player', 1, 0, 1), ('player', 2, 120, 3), ('guest', 2, 0, 1);
INSERT INTO PlayerStats VALUES
 ('player', 1, 12, 0, 0, 0, 0, 0, 0, 0), ('player', 2, 8, 0, 0, 0, 0, 0, 0, 0), ('player', 3, 10, 0, 0, 0, 0, 0, 0, 0),
 ('guest', 1, 10, 0, 0, 0, 0, 0, 0, 0), ('guest', 2, 10, 0, 0, 0, 0, 0, 0, 0), ('guest', 3, 10, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO PlayerBar VALUES
 ('player', 7, 60, 100, 0, 0, 0), ('player', 8, 20, 50, 0, 0, 0),
 ('guest', 7, 90, 100, 0, 0, 0), ('guest', 8, 30, 30, 0, 0, 0);
