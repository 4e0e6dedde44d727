// Stand-in for the Unity host (the player program): builds the scene that Unity would load, runs the frame
// loop, takes input as typed commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class PlayerHost
{
	public const float FRAME = 0.1f;

	/// <summary>Builds the scene Unity would load: the cameras and the GameObject that holds Main.</summary>
	public static Main start()
	{
		GameObject camera = new GameObject( "Main Camera" );
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		// The scene holds every manager, each made from its prefab as the singleton makes it.
		foreach ( Type type in typeof( Main ).Assembly.GetTypes() )
		{
			Type singleton = type.BaseType;
			if ( type != typeof( Main ) && !type.IsAbstract && singleton != null && singleton.IsGenericType && singleton.GetGenericTypeDefinition() == typeof( MonoBehaviourSingleton<> ) )
				singleton.GetProperty( "Data" ).GetValue( null );
		}

		GameObject main_object = new GameObject( "Main" );
		main_object.SetActive( false );
		Main main = main_object.AddComponent<Main>();
		Transform recycling_bin = new GameObject( "RecyclingBin" ).transform;
		recycling_bin.gameObject.SetActive( false );
		recycling_bin.SetParent( main_object.transform );
		typeof( Main ).GetField( "m_recycling_bin", BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( main, recycling_bin );
		// The QA automation dump and data request menu sit beside Main; each removes itself unless the harness is attached.
		main_object.AddComponent<AutomationDumpManager>();
		main_object.AddComponent<AutomationDataRequestMenuTycoon>();
		main_object.SetActive( true );
		EngineHost.Step( FRAME );
		return main;
	}

	/// <summary>Runs one command line; returns false once the game has quit.</summary>
	public static bool execute( string line, TextWriter output )
	{
		string[] words = line.Trim().Split( new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
		if ( words.Length == 0 || words[0].StartsWith( "#" ) )
			return true;

		switch ( words[0] )
		{
			case "wait":
				float seconds = float.Parse( words[1], System.Globalization.CultureInfo.InvariantCulture );
				EngineHost.RunFor( seconds, seconds > 60f ? 1f : FRAME );
				break;
			case "click":
				output.WriteLine( click( words[1], words[2], words.Skip( 3 ).ToArray() ) );
				EngineHost.Step( FRAME );
				break;
			case "screen":
				output.Write( screen() );
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				output.WriteLine( "unknown command: " + words[0] );
				break;
		}

		return !EngineHost.QuitRequested;
	}

	/// <summary>Calls a public button method on the n-th active instance of a component, as its NGUI button would.</summary>
	public static string click( string target, string method, string[] args )
	{
		string[] parts = target.Split( '#' );
		int index = parts.Length > 1 ? int.Parse( parts[1] ) : 0;
		Type type = typeof( Main ).Assembly.GetTypes().FirstOrDefault( t => t.Name == parts[0] );
		if ( type == null )
			return "no such component: " + parts[0];

		Component[] live = EngineHost.FindAll<Component>().Where( c => type.IsInstanceOfType( c ) && c.gameObject.activeInHierarchy ).ToArray();
		if ( index >= live.Length )
			return "no active " + target + " (" + live.Length + " active)";

		MethodInfo info = type.GetMethods( BindingFlags.Instance | BindingFlags.Public ).FirstOrDefault( m => m.Name == method && m.GetParameters().Length == args.Length );
		if ( info == null && args.Length == 0 && method.StartsWith( "On" ) )
		{
			// A tap that NGUI delivers as a message (OnClick, OnPress...) to the tapped object.
			live[index].gameObject.SendMessage( method );
			return "clicked " + target + " " + method;
		}

		if ( info == null )
			return "no method " + method + " on " + parts[0];

		// A press holds a touch down until its release, as a finger on the device does.
		if ( method == "on_press" )
			UICamera.hold_touch( true );
		else if ( method == "on_release" || method == "on_drag_out" )
			UICamera.hold_touch( false );

		object[] values = info.GetParameters().Select( ( p, i ) => p.ParameterType.IsEnum ? Enum.Parse( p.ParameterType, args[i] ) : Convert.ChangeType( args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture ) ).ToArray();
		info.Invoke( live[index], values );
		return "clicked " + target + " " + method;
	}

	/// <summary>The active screens, popups, toasts, tutorials and HUD, each with the texts of its shown labels.</summary>
	public static string screen()
	{
		StringBuilder text = new StringBuilder();
		// A toast is shown while the Toaster holds it as the active one of its side.
		HashSet<object> toasts = new HashSet<object>();
		foreach ( Toaster toaster in EngineHost.FindAll<Toaster>() )
		{
			foreach ( string side in new[] { "m_toast_active_bottom", "m_toast_active_left", "m_toast_active_right" } )
				toasts.Add( typeof( Toaster ).GetField( side, BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( toaster ) );
		}

		foreach ( MonoBehaviour ui in EngineHost.FindAll<MonoBehaviour>() )
		{
			string name = ui.GetType().Name;
			if ( !(ui is UIBase || toasts.Contains( ui )) || name == "Toaster" || !ui.gameObject.activeInHierarchy || !(name.StartsWith( "Screen" ) || name.StartsWith( "Popup" ) || name.StartsWith( "Toast" ) || name.StartsWith( "HUD" ) || name.StartsWith( "Tutorial" )) )
				continue;

			text.AppendLine( "[" + name + "]" );
			foreach ( UILabel label in ui.GetComponentsInChildren<UILabel>( false ) )
			{
				if ( !string.IsNullOrEmpty( label.text ) )
					text.AppendLine( "  " + label.name + ": " + label.text );
			}
		}

		return text.ToString();
	}
}

public static class Program
{
	public static int Main( string[] args )
	{
		TextReader input = args.Length > 0 ? new StreamReader( args[0] ) : Console.In;
		PlayerHost.start();
		string line;
		while ( (line = input.ReadLine()) != null )
		{
			if ( !PlayerHost.execute( line, Console.Out ) )
				break;
		}

		return 0;
	}
}
