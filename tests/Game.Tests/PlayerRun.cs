using System;
using System.Diagnostics;
using System.IO;

[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

namespace Game.Tests
{
	/// <summary>Runs the game in the Player, as `dotnet run --project stubs/Player` does, in a process of its own
	/// (the game keeps its state in statics, as on a device), with its own data folder.</summary>
	public sealed class PlayerRun
	{
		public string DataFolder { get; } = Path.Combine( Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString( "N" ) );
		public string Output { get; private set; } = "";
		/// <summary>Settings given to the Player through its environment (e.g. AB_OVERRIDES). The random seed is fixed, so a run
		/// rolls the same crates and spins each time.</summary>
		public System.Collections.Generic.Dictionary<string, string> Environment { get; } = new System.Collections.Generic.Dictionary<string, string> { ["GAME_RANDOM_SEED"] = "1" };

		public string play( params string[] commands )
		{
			ProcessStartInfo info = new ProcessStartInfo( "dotnet", Path.Combine( AppContext.BaseDirectory, "Player.dll" ) )
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			info.Environment["GAME_DATA_DIR"] = DataFolder;
			foreach ( var setting in Environment )
				info.Environment[setting.Key] = setting.Value;
			using Process process = Process.Start( info );
			System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
			System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
			// "sleep <s>" lets real time pass before the next command (e.g. for a network answer).
			foreach ( string command in commands )
			{
				process.StandardInput.Flush();
				if ( command.StartsWith( "sleep " ) )
					System.Threading.Thread.Sleep( (int) (double.Parse( command.Substring( 6 ), System.Globalization.CultureInfo.InvariantCulture ) * 1000) );
				else
					process.StandardInput.Write( command + "\n" );
			}
			process.StandardInput.Close();
			process.WaitForExit();
			Output = output.Result + error.Result;
			return Output;
		}

		string SaveFile => Path.Combine( DataFolder, "persistent", "SaveSystem.json" );

		/// <summary>The text the save file holds after a quit.</summary>
		public string save_text()
		{
			return File.ReadAllText( SaveFile );
		}

		/// <summary>A new run on a copy of this run's data folder.</summary>
		public PlayerRun copy()
		{
			PlayerRun run = new PlayerRun();
			foreach ( string file in Directory.GetFiles( DataFolder, "*", SearchOption.AllDirectories ) )
			{
				string target = Path.Combine( run.DataFolder, Path.GetRelativePath( DataFolder, file ) );
				Directory.CreateDirectory( Path.GetDirectoryName( target ) );
				File.Copy( file, target );
			}
			return run;
		}

		/// <summary>Sets a value in a table ("int", "double"...) of the save between sessions: a test raises what play can't reach in it.</summary>
		public void set_saved( string table, string key, System.Text.Json.Nodes.JsonNode value )
		{
			System.Text.Json.Nodes.JsonNode state = System.Text.Json.Nodes.JsonNode.Parse( save_text() );
			state[table][key] = value;
			File.WriteAllText( SaveFile, state.ToJsonString() );
		}
	}
}
