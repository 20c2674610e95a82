// Names that are one thing in the sources.
global using JSONNode = JsonNode;
global using JSONArray = JsonArray;
global using JSONObject = JsonObject;
global using JSONString = JsonString;
global using JSONNumber = JsonNumber;
global using JSONTextMode = JsonTextMode;
global using IJsonSerializable = Launcher.Core.IJsonSerializable;
global using IJSONSerializable = Launcher.Core.IJsonSerializable;
global using FileSystem = LocalFileSystem;
global using IFileSystem = LocalFileSystem;
global using LocalPath = FilePath;
global using StoragePath = FilePath;
global using DirectoryHelper = IOHelper;
global using OperationCancellationSource = System.Threading.CancellationTokenSource;
global using AbcLauncherUpdater = LoggerBase;
global using VWVVVVWVVVVVWWVVVWVVVVWVWVWWVVVWVWWWWWVWVVVVVWV = LoggerBase;
