using System.Reflection;

//
// アセンブリに関する一般情報（バージョン情報ダイアログに表示されます）
//
[assembly: AssemblyTitle("縦書きHTML生成ツール")]
[assembly: AssemblyDescription("縦書きのHTMLページを生成するツールです。")]
[assembly: AssemblyProduct("縦書きHTML生成ツール")]
[assembly: AssemblyCopyright("Copyright (C) サンプルサイト")]
[assembly: AssemblyVersion("1.0.0.0")]
