#!/bin/sh
echo "Launcher 1.1 started"
