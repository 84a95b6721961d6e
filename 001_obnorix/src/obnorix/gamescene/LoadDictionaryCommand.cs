/*
 * Loads the packed word dictionary from streaming assets and adds it to the injected
 * DictionaryData. Execute retains the command, moves the preloader to 20 percent and starts
 * LoadLocalData on the MonoBehaviour passed as event data. That coroutine reads the bytes,
 * decompresses them with CLZF2, deserializes a WordsDictionary, adds it and then releases the
 * command.
 */
using System;
using System.IO;
using System.Collections;
using ProtoBuf;
using UnityEngine;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;

    public class LoadDictionaryCommand : EventCommand
    {
        private MonoBehaviour gameView;

        [Inject]
        public DictionaryData dictionary { get; set; }

        public override void Execute()
        {
            Retain();
            gameView = evt.data as MonoBehaviour;

            dispatcher.Dispatch(PreloadEvents.INIT_PRELOAD, "Challenge a friend");
            dispatcher.Dispatch(PreloadEvents.UPDATE_PRELOAD_PROGRESS, 0.2f);
            gameView.StartCoroutine(LoadLocalData());
        }

        private IEnumerator LoadLocalData()
        {
            string dictionaryPath = Path.Combine(Application.streamingAssetsPath, "data/"+GameData.GAME_DICTIONARY_FILE_NAME);
            byte[] result = null;
            // On platforms where the streaming assets path is a URL rather than a file path, File
            // cannot read it, so WWW fetches the bytes and the coroutine yields until the download
            // completes.
            if (dictionaryPath.Contains("://"))
            {
                WWW www = new WWW(dictionaryPath);
                yield return www;
                result = www.bytes;
                www.Dispose();
            }
            else
            {
                result = File.ReadAllBytes(dictionaryPath);
            }
            byte[] byteData = CLZF2.Decompress(result);
            dictionary.AddData(ProtoLoader.deserializeProtoObject<WordsDictionary>(byteData));

            Release();
        }
    }
}
