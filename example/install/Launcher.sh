#!/bin/sh
echo "Launcher 1.0 started"
