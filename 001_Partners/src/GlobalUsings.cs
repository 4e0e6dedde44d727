// The game's scripts use AdvisorPortrait (namespace UI.Partners) without a using directive, as
// Unity's project-wide import did; this brings the namespace into every file of the game.
global using UI.Partners;
