-- Tables the web API reads and the game's own SQL writes. JSON columns hold JSON text.
CREATE TABLE RolePlayData (idRolePlay INT PRIMARY KEY, name VARCHAR(64) NOT NULL, map LONGTEXT NOT NULL);
CREATE TABLE Stats (id INT PRIMARY KEY, name VARCHAR(64) NOT NULL, type VARCHAR(16) NOT NULL, `order` INT NOT NULL,
    color VARCHAR(6) NOT NULL, shortName VARCHAR(8) NOT NULL, effect TEXT NOT NULL);
CREATE TABLE Resource (id INT PRIMARY KEY, name VARCHAR(64) NOT NULL, level INT NOT NULL, price INT NOT NULL, jobId INT NOT NULL,
    color VARCHAR(6) NOT NULL, type VARCHAR(32) NOT NULL, isCritical INT NOT NULL, quality VARCHAR(32) NOT NULL);
CREATE TABLE Equipment (id INT PRIMARY KEY, name VARCHAR(64) NOT NULL, jobId INT NOT NULL, pod INT NOT NULL, level INT NOT NULL,
    isCritical INT NOT NULL, quality VARCHAR(32) NOT NULL, price INT NOT NULL, description TEXT NOT NULL, color VARCHAR(6) NOT NULL,
    otherInfo TEXT NOT NULL, type VARCHAR(32) NOT NULL);
CREATE TABLE Consumable (id INT PRIMARY KEY, name VARCHAR(64) NOT NULL, jobId INT NOT NULL, level INT NOT NULL, quality VARCHAR(32) NOT NULL,
    price INT NOT NULL, isCritical INT NOT NULL, color VARCHAR(6) NOT NULL, description TEXT NOT NULL, effect TEXT NOT NULL,
    otherInfo TEXT NOT NULL, pod INT NOT NULL, piCost INT NOT NULL, consume INT NOT NULL, isStackable INT NOT NULL);
CREATE TABLE Job (id INT PRIMARY KEY, name VARCHAR(64) NOT NULL, color VARCHAR(6) NOT NULL, attribute TEXT NOT NULL, icon VARCHAR(32) NOT NULL);
CREATE TABLE Harvest (id INT PRIMARY KEY, itemId VARCHAR(16) NOT NULL, jobId INT NOT NULL, otherInfo TEXT NOT NULL, bonus INT NOT NULL,
    success INT NOT NULL, successLevel INT NOT NULL, criticalInfo TEXT NULL, timeUnit INT NOT NULL);
CREATE TABLE Craft (id INT PRIMARY KEY, itemId VARCHAR(16) NOT NULL, jobId INT NOT NULL, bonus INT NOT NULL, success INT NOT NULL,
    successLevel INT NOT NULL, criticalInfo TEXT NULL, timeUnit INT NOT NULL, listOfItem TEXT NOT NULL);
CREATE TABLE Player (login VARCHAR(64) PRIMARY KEY, money INT NOT NULL, timeUnit INT NOT NULL, roles TEXT NOT NULL);
CREATE TABLE RessourcePlayer (idPlayer VARCHAR(64) NOT NULL, idRessource INT NOT NULL, quantity INT NOT NULL, UNIQUE (idPlayer, idRessource));
CREATE TABLE ConsumablePlayer (idPlayer VARCHAR(64) NOT NULL, consumableId INT NOT NULL, quantity INT NOT NULL, UNIQUE (idPlayer, consumableId));
CREATE TABLE EquipmentPlayer (id INT AUTO_INCREMENT PRIMARY KEY, idPlayer VARCHAR(64) NOT NULL, equipmentId INT NOT NULL, enchant TEXT NOT NULL);
CREATE TABLE JobPlayer (idPlayer VARCHAR(64) NOT NULL, jobId INT NOT NULL, exp INT NOT NULL, level INT NOT NULL, UNIQUE (idPlayer, jobId));
CREATE TABLE PlayerStats (idPlayer VARCHAR(64) NOT NULL, statId INT NOT NULL, base INT NOT NULL, mj INT NOT NULL, stuff INT NOT NULL,
    bonus INT NOT NULL, baseCheck INT NOT NULL, mjCheck INT NOT NULL, stuffCheck INT NOT NULL, bonusCheck INT NOT NULL, UNIQUE (idPlayer, statId));
CREATE TABLE PlayerBar (idPlayer VARCHAR(64) NOT NULL, statId INT NOT NULL, currentValue INT NOT NULL, baseMax INT NOT NULL, mjMax INT NOT NULL,
    stuffMax INT NOT NULL, bonusMax INT NOT NULL, UNIQUE (idPlayer, statId));
