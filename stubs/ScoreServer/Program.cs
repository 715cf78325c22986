// Stand-in for the game's score server (balonmano.php): keeps each player's best score in memory, answers a sent
// score with the player's place, and consulta=mejores with the ten best as name-score pairs joined by '-'.
var app = WebApplication.Create(args);
var best = new Dictionary<(string? id, string name), int>();
app.MapGet("/admin/Aplicaciones/balonmano.php", (string? consulta, string? nombreJugador, int? puntuacionJugador, string? idUnico) =>
{
	lock (best)
	{
		if (consulta == "mejores")
			return string.Join("-", best.OrderByDescending(p => p.Value).Take(10).Select(p => p.Key.name + "-" + p.Value));
		if (nombreJugador == null || puntuacionJugador is not int score) return "";
		var player = (idUnico, nombreJugador);
		best[player] = Math.Max(score, best.GetValueOrDefault(player));
		return (1 + best.Values.Count(v => v > best[player])).ToString();
	}
});
app.Run();
